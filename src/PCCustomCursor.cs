/*
 * Draws an in-game cursor by moving this object each frame to the mouse or single-touch position
 * and showing either the pointer renderers or the crosshair renderers. Start reads the on/off
 * choice from PlayerPrefs under "CURSOR". SetCursorState remembers the chosen shape even while the
 * custom cursor is off, so turning it back on restores that shape. The static wrappers forward to
 * the most recently awakened instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class PCCustomCursor : MonoBehaviour 
{
	public enum CursorState
	{
		Pointer = 0,
		Crosshair = 1,
	};

	static PCCustomCursor instance;

	public Transform crosshair, pointer;

	public Transform cursorPosition;

	public Camera uiCamera;

    public bool dontUseCustomCursorOverride = false;

	public bool useCustomCursor;

	CursorState cursorState = CursorState.Pointer;
	/// <summary>
	/// Cached once in Awake; children added later are not shown or hidden.
	/// </summary>
	Renderer[] pointerRenderers;
	Renderer[] crosshairRenderers;
    public AnimationClip shootAnimation;
    public Animation crosshairAnimationNode;
    private string shootAnomationName;

	// For testing a hi-res touch or hid device cursor within the editor
	public bool alwaysShowScreenCursor;

	private InputManager inputManager;
	
	// Set to 0.01f by demand
	public float zCursorWorldDepth = 0.01f;

	/// <summary>
	/// Holds the last single-touch position, so the cursor stays put when there are zero or several
	/// touches.
	/// </summary>
	private Vector3 previousPosition = Vector3.zero;
    public bool useForPowerWeapons = true;
	
	void Awake()
	{
		instance = this;
		
		if(this.pointer != null)
		{
			this.pointerRenderers = pointer.GetComponentsInChildren<Renderer>();
		}
		if(this.crosshair != null)
		{
			this.crosshairRenderers = crosshair.GetComponentsInChildren<Renderer>();
		}
        if (shootAnimation != null)
        {
            shootAnomationName = shootAnimation.name;
        }
	}
    public void  Shoot()
    {
        if (crosshairAnimationNode != null)
        {
            // If the shoot clip is already playing, rewinding it restarts it instead of calling
            // Play again.
            if (crosshairAnimationNode[shootAnomationName].enabled)
            {
                crosshairAnimationNode[shootAnomationName].time = 0;
            }
            else
            {
                crosshairAnimationNode.Play(shootAnomationName);
            }
        }
    }

	void Start()
	{
        // With the override set, the component disables itself here and in OnEnable, so LateUpdate
        // stops running and the cursor never moves.
        if(dontUseCustomCursorOverride)
        {
            this.enabled = false;
            return;
        }

		// You need to call this manually since OnEnable is called before this script executes

		this.useCustomCursor = true;
		// The custom cursor is on unless the key exists and holds 0; a missing key counts as on.
		if(PlayerPrefs.HasKey("CURSOR") && PlayerPrefs.GetInt("CURSOR") == 0)
		{
			this.useCustomCursor = false;
		}
		
		if(this.useCustomCursor)
		{
			TurnOnCursor(false);
		}
		else
		{
			TurnOffCursor(false);
		}
		
		SetCursorState(cursorState);
	}
	
	void OnEnable()
	{
        if(dontUseCustomCursorOverride)
        {
            this.enabled = false;
            return;
        }

		if(this.useCustomCursor)
		{
			TurnOnCursor(false);
		}
		else
		{
			TurnOffCursor(false);
		}
		SetCursorState(cursorState);
	}
	
	void LateUpdate() 
	{
		if(!useCustomCursor || this.uiCamera == null)
			return;
		
		Vector3 pos = Vector3.zero;
		
		if(Platforms.platform == Platform.iOS || Platforms.platform == Platform.GooglePlay || Platforms.platform == Platform.Amazon)
		{
			List<InputData> inputData = InputManager.inputData;
			
			// On these platforms only exactly one touch moves the cursor; any other count keeps
			// previousPosition.
			if(inputData != null && inputData.Count == 1)
			{
                pos = inputData[0].position;
				previousPosition = pos;
			}
			else
			{
				pos = previousPosition;
			}
		}
		else
		{
			pos = Input.mousePosition;
		}

		// ScreenToWorldPoint treats z as a distance in front of uiCamera, so this places the
		// cursor just ahead of the UI camera.
		pos.z = zCursorWorldDepth;
		
		this.transform.position = this.uiCamera.ScreenToWorldPoint(pos);
	}
	
	public static void SetCursorStateStatic(CursorState state)
	{
		if(instance != null)
		{
			instance.SetCursorState(state);
		}
	}
	
	public static void TurnOnCursorStatic(bool save)
	{
		if(instance != null)
		{
			instance.TurnOnCursor(save);
		}
	}
	
	public void TurnOnCursor(bool save)
	{
		this.useCustomCursor = true;
		
		if(save)
		{
			PlayerPrefs.SetInt("CURSOR", 1);
		}
	
		// The system cursor is hidden unless alwaysShowScreenCursor is set for editor testing.
		Screen.showCursor = alwaysShowScreenCursor;
		
		SetCursorState(cursorState);
	}
	
	
	public static void TurnOffCursorStatic(bool save)
	{
		if(instance != null)
		{
			instance.TurnOffCursor(save);
		}
	}
	
	public void TurnOffCursor(bool save)
	{
		this.useCustomCursor = false;
		
		if(save)
		{
			PlayerPrefs.SetInt("CURSOR", 0);
		}
		
		// Turning off shows the system cursor and hides both custom shapes, but leaves cursorState
		// unchanged.
		Screen.showCursor = true;
		
		if(this.pointerRenderers != null && this.pointerRenderers.Length > 0)
		{
			for(int i = 0; i < this.pointerRenderers.Length; i++ )
			{
				this.pointerRenderers[i].enabled = false;
			}
		}

		if(this.crosshairRenderers != null && this.crosshairRenderers.Length > 0)
		{
			for(int i = 0; i < this.crosshairRenderers.Length; i++ )
			{
				this.crosshairRenderers[i].enabled = false;
			}
		}
	}
	
	public void SetCursorState(CursorState newState)
	{
		this.cursorState = newState;
		
		// Pointer renderers show only when the custom cursor is on and the state is Pointer, and
		// crosshair renderers likewise for Crosshair; every other combination hides them. Example:
		// off plus Crosshair hides both.
		if (this.useCustomCursor == true && this.cursorState == CursorState.Pointer)
		{
			if(this.pointerRenderers != null && this.pointerRenderers.Length > 0)
			{
				for(int i = 0; i < this.pointerRenderers.Length; i++ )
				{
					this.pointerRenderers[i].enabled = true;
				}
			}
		}
		else
		{
			if(this.pointerRenderers != null && this.pointerRenderers.Length > 0)
			{
				for(int i = 0; i < this.pointerRenderers.Length; i++ )
				{
					this.pointerRenderers[i].enabled = false;
				}
			}
		}

		if (this.useCustomCursor == true && this.cursorState == CursorState.Crosshair)
		{
			if(this.crosshairRenderers != null && this.crosshairRenderers.Length > 0)
			{
				for(int i = 0; i < this.crosshairRenderers.Length; i++ )
				{
					this.crosshairRenderers[i].enabled = true;
				}
			}
		}
		else
		{
			if(this.crosshairRenderers != null && this.crosshairRenderers.Length > 0)
			{
				for(int i = 0; i < this.crosshairRenderers.Length; i++ )
				{
					this.crosshairRenderers[i].enabled = false;
				}
			}
		}
	}
}
