/*
 * Shows one primary message, with up to two secondary lines, on a sliding panel, and exposes the
 * component as a static instance set in Awake. A primary text that matches a cached TextMesh's
 * text uses that prebuilt mesh; any other text is written into textObject. QueueDisplay shows a
 * message at once when the panel is off screen and otherwise queues it. Update then shows queued
 * messages one per frame while the panel is off, each sliding off automatically. All strings are
 * uppercased before they are compared, so Display and HideMessage match regardless of case.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InfoMessage : MonoBehaviour
{
	public static InfoMessage GetInstance()
	{
		return infoMessageInstance;
	}
	/// <summary>
	/// Assigned in Awake, so the most recent instance to wake wins. The field stays null until any
	/// instance wakes.
	/// </summary>
	private static InfoMessage infoMessageInstance;

	public TextMesh textObject;
	public TextMesh secondaryTextObject1;
	public TextMesh secondaryTextObject2;
	public TextMesh[] cachedMessages;
	private TextMesh currentTextMesh;
	private TextMesh currentSecondaryTextMesh1;
	private TextMesh currentSecondaryTextMesh2;
	public SlideOnOff slideOnOff;
	public Renderer backgroundRenderer;
	public SlideOnOff showHideSlideOnOff;
	/// <summary>
	/// Keyed by each cached mesh's text as set in the scene. If two meshes have the same text, the
	/// later one in the array replaces the earlier one.
	/// </summary>
	private Dictionary<string, TextMesh> cachedMessagedMap = new Dictionary<string, TextMesh>(10);
	
	public class QueuedMessage
	{
		public QueuedMessage(string _message, string _secondaryMessage1, string _secondaryMessage2, bool _background)
		{
			message = _message;
			secondaryMessage1 = _secondaryMessage1;
			secondaryMessage2 = _secondaryMessage2;
			background = _background;
		}
		public string message;
		public string secondaryMessage1;
		public string secondaryMessage2;
		public bool background;
	}
	
	private Queue<QueuedMessage> queuedMessages = new Queue<QueuedMessage>(3);
	
	void Awake()
	{
		infoMessageInstance = this;
		
		textObject.renderer.enabled = false;
		
		for ( int i=0; i<cachedMessages.Length; i++ )
		{
			TextMesh message = cachedMessages[i];
			// The key is the text as written. Display uppercases the message before looking it up,
			// so only uppercase cached texts can ever match.
			cachedMessagedMap[message.text] = message;
			message.renderer.enabled = false;
		}
	}
	
	public void Hide()
	{
		showHideSlideOnOff.SlideOff();
	}
	
	public void Show()
	{
		showHideSlideOnOff.SlideOn();
	}
	
	public float GetFullDisplayTime()
	{
		return slideOnOff.GetSlideOnLength() + slideOnOff.GetSlideOffLength();
	}
	
	public void QueueDisplay(string message, bool background)
	{
		QueueDisplay(message, string.Empty, string.Empty, background);
	}
	
	public void QueueDisplay(string message, string secondaryMessage1, string secondaryMessage2, bool background)
	{
		// Showing the message immediately only while the panel is off screen avoids replacing a
		// message that is still visible.
		if ( ! slideOnOff.OnScreen() )
		{
			Display(message, secondaryMessage1, secondaryMessage2, true, background);
		}
		else
		{
			queuedMessages.Enqueue(new QueuedMessage(message, secondaryMessage1, secondaryMessage2, background));
		}
	}
	
	// Move message to middle of screen and keep there
	public float Display(string message, bool autoSlideOff, bool background)
	{
		return Display (message, string.Empty, string.Empty, autoSlideOff, 0, background);
	}
	
	public float Display(string message, string secondaryMessage1, string secondaryMessage2, bool autoSlideOff, bool background)
	{
		return Display(message, secondaryMessage1, secondaryMessage2, autoSlideOff, 0, background);
	}
	
	public float Display(string message, bool autoSlideOff, float additionalDisplayTime, bool background)
	{
		return Display(message, string.Empty, string.Empty, autoSlideOff, additionalDisplayTime, background);
	}
	
	// Move message to middle of screen and keep there
	public float Display(string message, string secondaryMessage1, string secondaryMessage2, bool autoSlideOff, float additionalDisplayTime, bool background)
	{
		// Secondary strings must not be null here, because ToUpper would throw. HideMessage does
		// accept null.
		message = message.ToUpper();
		secondaryMessage1 = secondaryMessage1.ToUpper();
		secondaryMessage2 = secondaryMessage2.ToUpper();
		
		// See if this is a failed attempt to go in or out
		if ( slideOnOff.OnScreen()
			&& message == currentTextMesh.text
		    && secondaryMessage1 == currentSecondaryTextMesh1.text
		    && secondaryMessage2 == currentSecondaryTextMesh2.text)
		{
			// When the same three texts are already on screen, the call returns 0 and the slide
			// does not restart.
			return 0;
		}
		
		backgroundRenderer.enabled = background;
		
		// Hide current?
		if ( currentTextMesh != null )
		{
			// The previous meshes are hidden first because a cached mesh is a separate object from
			// textObject. Without this, an earlier cached message would stay visible under the new
			// one.
			currentTextMesh.renderer.enabled = false;
		}
		if ( currentSecondaryTextMesh1 != null )
		{
			currentSecondaryTextMesh1.renderer.enabled = false;
		}
		if ( currentSecondaryTextMesh2 != null )
		{
			currentSecondaryTextMesh2.renderer.enabled = false;
		}
		
		// Set new
		if ( cachedMessagedMap.ContainsKey(message) )
		{
			currentTextMesh = cachedMessagedMap[message];
		}
		else
		{
			textObject.text = message;
			currentTextMesh = textObject;
		}

		secondaryTextObject1.text = secondaryMessage1;
		currentSecondaryTextMesh1 = secondaryTextObject1;
		
		secondaryTextObject2.text = secondaryMessage2;
		currentSecondaryTextMesh2 = secondaryTextObject2;
		
		// Show new
		if ( currentTextMesh != null )
		{
			currentTextMesh.renderer.enabled = true;
		}
		// Empty secondary lines stay hidden, so the overloads without secondary text show only the
		// primary line.
		if ( currentSecondaryTextMesh1 != null && currentSecondaryTextMesh1.text != string.Empty)
		{
			currentSecondaryTextMesh1.renderer.enabled = true;
		}
		if ( currentSecondaryTextMesh2 != null && currentSecondaryTextMesh2.text != string.Empty)
		{
			currentSecondaryTextMesh2.renderer.enabled = true;
		}
		
		// These settings must be set before SlideOn is called so they apply to this slide.
		slideOnOff.automaticSlideOff = autoSlideOff;
		slideOnOff.additionalOnTime = additionalDisplayTime;
		
		return slideOnOff.SlideOn();
	}
	
	public float HideMessage(string message)
	{
		return HideMessage (message, string.Empty, string.Empty);
	}
	
	public float HideMessage(string message, string secondaryMessage1, string secondaryMessage2)
	{
		message = message.ToUpper();
		secondaryMessage1 = secondaryMessage1 != null ? secondaryMessage1.ToUpper() : null;
		secondaryMessage2 = secondaryMessage2 != null ? secondaryMessage2.ToUpper() : null;
		// The panel slides off only if the exact message shown is on screen. HideMessage(message)
		// therefore matches only messages displayed with empty secondary lines.
		if ( slideOnOff.OnScreen() 
			&& currentTextMesh.text == message
		    && currentSecondaryTextMesh1.text == secondaryMessage1
		    && currentSecondaryTextMesh2.text == secondaryMessage2)
		{
			return slideOnOff.SlideOff();
		}
		return 0;
	}
	
	/// <summary>
	/// Slides off whatever is showing, whatever its content, and returns 0 when the panel is
	/// already off.
	/// </summary>
	public float ForceHideMessage()
	{
		if ( ! slideOnOff.OnScreen() )
		{
			return 0;
		}
		
		return slideOnOff.SlideOff();
	}
	
	public void InstantOff()
	{
		if ( ! slideOnOff.OnScreen() )
		{
			return;
		}
		
		// Jumps straight to the end-of-slide-off state with no animation.
		slideOnOff.ResetAtEndOfOff();
	}
	
	void Update()
	{
		// One message is dequeued per frame, and only while the panel is off, so queued messages
		// play one after another.
		if ( queuedMessages.Count > 0 && ! slideOnOff.OnScreen() )
		{
			QueuedMessage message = queuedMessages.Dequeue();
			Display(message.message, message.secondaryMessage1, message.secondaryMessage2, true, message.background);
		}
	}
}
