/*
 * Moves and rotates this object's transform each frame from mouse or touch input. LateUpdate uses
 * the touch path whenever any touch is present and the mouse path otherwise, never both. Each of
 * the six motions (yaw, pitch, roll and the three translations) has its own configuration. The
 * configuration decides whether that motion fires this frame and scales the input delta by its
 * sensitivity. The checks are independent, so several motions can apply in the same frame. On
 * touch, the frame is first classified as a swipe or a pinch, and then each touch configuration is
 * checked against that gesture.
 */
using UnityEngine;

[AddComponentMenu ("Camera-Control/Unity")]
public class CameraControlUnity : MonoBehaviour {
	[System.Serializable]
	public class Modifiers
	{
		public bool leftAlt = false;
		public bool leftControl = false;
		public bool leftShift = false;
		
		/// <summary>
		/// `!flag ^ pressed` is true exactly when the flag equals the key state, so every key must
		/// be held if its flag is set and released if it is not. For example, with leftAlt false
		/// and Alt held, true ^ true gives false and the binding is blocked.
		/// </summary>
		public bool checkModifiers()
		{
			return (
					(!leftAlt ^ Input.GetKey(KeyCode.LeftAlt)) &&
					(!leftControl ^ Input.GetKey(KeyCode.LeftControl)) &&
					(!leftShift ^ Input.GetKey(KeyCode.LeftShift))
					);
		}
	}

	public enum MouseButton
	{
		Left = 0,
		Right = 1,
		Middle = 2,
		None = 3
	};

	[System.Serializable]
	public class MouseControlConfiguration
	{
		public bool activate = false;
		public MouseButton mouseButton;
		public Modifiers modifiers;
		public float sensitivity;
		
		/// <summary>
		/// Fires only while the chosen button is held and the modifier keys match exactly.
		/// </summary>
		public bool isActivated()
		{
			return (activate && Input.GetMouseButton((int)mouseButton) && modifiers.checkModifiers());
		}
	}

	[System.Serializable]
	public class MouseScrollConfiguration
	{
		public bool activate = false;
		public Modifiers modifiers;
		public float sensitivity;
		
		public bool isActivated()
		{
			return (activate && modifiers.checkModifiers());
		}
	}

	/// <summary>
	/// Every configuration starts with activate false, so nothing moves until a motion is switched
	/// on. Yaw and pitch share the right button, and the two translations share the middle button,
	/// so one drag drives both axes at once.
	/// </summary>
	public MouseControlConfiguration yaw = new MouseControlConfiguration {mouseButton = MouseButton.Right, sensitivity = 1.0f};
	public MouseControlConfiguration pitch = new MouseControlConfiguration {mouseButton = MouseButton.Right, sensitivity = 1.0f};
	/// <summary>
	/// Roll keeps the default Left button and a sensitivity of 0, so even when activated it
	/// produces no motion until a sensitivity is set.
	/// </summary>
	public MouseControlConfiguration roll = new MouseControlConfiguration ();
	public MouseControlConfiguration verticalTranslation = new MouseControlConfiguration {mouseButton = MouseButton.Middle, sensitivity = 2.0f };
	public MouseControlConfiguration horizontalTranslation = new MouseControlConfiguration {mouseButton = MouseButton.Middle, sensitivity = 2.0f };
	public MouseControlConfiguration depthTranslation = new MouseControlConfiguration {sensitivity = 2.0f };
	public MouseScrollConfiguration scroll = new MouseScrollConfiguration {sensitivity = 20.0f };
	public string mouseHorizontalAxisName = "Mouse X";
	public string mouseVerticalAxisName = "Mouse Y";
	public string scrollAxisName = "Mouse ScrollWheel";	

	[System.Serializable]
	public class TouchControlConfiguration
	{
		public bool activate = false;
		public GestureType gesture;
		public int touchCount;
		public float sensitivity;
		
		/// <summary>
		/// The touch count must match exactly, so a two-finger swipe never triggers a binding set
		/// for one finger.
		/// </summary>
		public bool isActivated(GestureType currentGesture)
		{
			return (activate && 
					Input.touches.Length == touchCount &&
					currentGesture != GestureType.Invalid &&
					currentGesture == gesture);
		}
	}

	public TouchControlConfiguration yawTouch = new TouchControlConfiguration {gesture = GestureType.Swipe, touchCount = 1, sensitivity = 1.0f};
	public TouchControlConfiguration pitchTouch = new TouchControlConfiguration {gesture = GestureType.Swipe, touchCount = 1, sensitivity = 1.0f};
	public TouchControlConfiguration rollTouch = new TouchControlConfiguration ();
	public TouchControlConfiguration verticalTranslationTouch = new TouchControlConfiguration {gesture = GestureType.Swipe, touchCount = 2, sensitivity = 1.0f };
	public TouchControlConfiguration horizontalTranslationTouch = new TouchControlConfiguration {gesture = GestureType.Swipe, touchCount = 2, sensitivity = 1.0f };
	public TouchControlConfiguration depthTranslationTouch = new TouchControlConfiguration {gesture = GestureType.Pinch, touchCount = 2, sensitivity = 1.0f };

	/// <summary>
	/// Each amount is the axis delta for this frame times the sensitivity. Scroll and
	/// depthTranslation both move along local z, so when both fire their amounts add up.
	/// </summary>
	void MouseUpdate () {
	
		if (yaw.isActivated())
		{
			// Rotate horizontally regarding hard global vertical axis (no roll)
			float amount = Input.GetAxis(mouseHorizontalAxisName) * yaw.sensitivity ;
			transform.Rotate(Vector3.up, amount, Space.World);
		}
		
		if (pitch.isActivated())
		{
			// Rotate vertically regarding local horizontal axis
			float amount = Input.GetAxis(mouseVerticalAxisName) * pitch.sensitivity ;
			// Negated because a positive rotation about local x tilts the view down, so moving the
			// mouse up tilts it up.
			transform.Rotate(-amount, 0, 0);
		}
		
		if (roll.isActivated())
		{
			// Roll regarding local depth axis
			float amount = Input.GetAxis(mouseHorizontalAxisName) * roll.sensitivity ;
			transform.Rotate(0, 0, amount);
		}
		
		if (verticalTranslation.isActivated())
		{
			// Translate vertically regarding local vertical axis
			float amount = Input.GetAxis(mouseVerticalAxisName) * verticalTranslation.sensitivity ;
			transform.Translate(0, amount, 0);
		}
		
		if (horizontalTranslation.isActivated())
		{
			// Translate horizontally regarding local horizontal axis
			float amount = Input.GetAxis(mouseHorizontalAxisName) * horizontalTranslation.sensitivity ;
			transform.Translate(amount, 0, 0);
		}
		
		if (depthTranslation.isActivated())
		{
			// Translate depth (in and out) regarding local depth axis
			float amount = Input.GetAxis(mouseVerticalAxisName) * depthTranslation.sensitivity ;
			transform.Translate(0, 0, amount);
		}

		if (scroll.isActivated())
		{
			// Zoom in and out (using mouse wheel)
			float amount = Input.GetAxis(scrollAxisName) * scroll.sensitivity ;
			transform.Translate(0, 0, amount);
		}
	}

	public enum GestureType
	{
		Invalid = 0,
		Swipe = 1,
		Pinch = 2
	};

	/// <summary>
	/// Swipe means every touch moved and each touch's delta has a dot product of at least 0.3 with
	/// the first touch's delta. The deltas are raw pixel vectors, not normalised: (2,0) with (1,1)
	/// gives 2 and passes, while (2,0) with (0,3) gives 0 and fails. The first touch is also tested
	/// against itself, so a move shorter than about 0.55 px is not a swipe.
	/// </summary>
	GestureType CurrentGesture()
	{
		if (Input.touches.Length == 0)
			return GestureType.Invalid;
		
		if (Input.touches[0].phase == TouchPhase.Moved)
		{
			Vector3 deltaMove0 = Input.touches[0].deltaPosition;
			bool allInSameDir = true;
			
			for (int i=0; i<Input.touches.Length; i++)
			{
				Touch touch = Input.touches[i];
				
				if (touch.phase != TouchPhase.Moved)
				{
					allInSameDir = false;
					break;
				}
				
				float dot = Vector3.Dot(deltaMove0, touch.deltaPosition);
				if (dot < 0.3f)
				{
					allInSameDir = false;
					break;
				}
			}
			
			if (allInSameDir)
				return GestureType.Swipe;
		}
		
		if (Input.touches.Length == 2)
		{
			Touch touch0 = Input.touches[0];
			Touch touch1 = Input.touches[1];
			
			Vector3 vecPos    = touch1.position - touch0.position;
			Vector3 vecPosLast = (touch1.position - touch1.deltaPosition) - (touch0.position - touch0.deltaPosition);
			
			// Squared lengths avoid a square root. Here only fingers moving closer count as a
			// pinch.
			if (vecPos.sqrMagnitude < vecPosLast.sqrMagnitude)
				return GestureType.Pinch;
		}
		
		return GestureType.Invalid;
	}

	/// <summary>
	/// Reached only from LateUpdate when at least one touch exists, so indexing touches[0] is in
	/// range. It repeats the CurrentGesture classification but also keeps the swipe delta and a
	/// signed pinch amount.
	/// </summary>
	void TouchUpdate()
	{
		GestureType currentGesture = GestureType.Invalid;
		
		Vector3 deltaSwipe = Vector3.zero;
		float deltaPinch = 0;
		
		if (Input.touches[0].phase == TouchPhase.Moved)
		{
			Vector3 deltaMove0 = Input.touches[0].deltaPosition;
			bool allInSameDir = true;
			
			for (int i=0; i<Input.touches.Length; i++)
			{
				Touch touch = Input.touches[i];
				
				if (touch.phase != TouchPhase.Moved)
				{
					allInSameDir = false;
					break;
				}
				
				float dot = Vector3.Dot(deltaMove0, touch.deltaPosition);
				if (dot < 0.3f)
				{
					allInSameDir = false;
					break;
				}
			}
			
			if (allInSameDir)
			{
				currentGesture = GestureType.Swipe;
				deltaSwipe = deltaMove0;
			}
		}
		
		// A pinch is considered only when the frame did not already qualify as a swipe. Unlike
		// CurrentGesture, spreading the fingers counts too. For example, fingers 100 px apart last
		// frame and 120 px now give deltaPinch +20, and closing by the same distance gives -20.
		if ((Input.touches.Length == 2) && (currentGesture == GestureType.Invalid))
		{
			Touch touch0 = Input.touches[0];
			Touch touch1 = Input.touches[1];
			
			Vector3 vecPos    = touch1.position - touch0.position;
			Vector3 vecPosLast = (touch1.position - touch1.deltaPosition) - (touch0.position - touch0.deltaPosition);
			
			float deltaMagnitudeDiff = vecPos.magnitude - vecPosLast.magnitude;
			if (Mathf.Abs(deltaMagnitudeDiff) > 0.0f)
			{
				currentGesture = GestureType.Pinch;
				deltaPinch = deltaMagnitudeDiff;
			}
		}
		
		if (yawTouch.isActivated(currentGesture))
		{
			float amount = 0;
			// The dot product with a unit axis picks out the x component of the swipe for yaw,
			// roll and horizontal moves, and the y component for pitch, vertical and depth moves.
			if (yawTouch.gesture == GestureType.Swipe)
			{
				// Rotate horizontally regarding hard global vertical axis (no roll)
				amount = Vector4.Dot(deltaSwipe, Vector3.right) * yawTouch.sensitivity;
			}
			else if (yawTouch.gesture == GestureType.Pinch)
			{
				amount = deltaPinch * yawTouch.sensitivity;
			}
			
			transform.Rotate(Vector3.up, amount, Space.World);
		}
		
		if (pitchTouch.isActivated(currentGesture))
		{
			float amount = 0;
			if (pitchTouch.gesture == GestureType.Swipe)
			{
				// Rotate vertically regarding local horizontal axis
				amount = Vector4.Dot(deltaSwipe, Vector3.up) * pitchTouch.sensitivity;
			}
			else if (pitchTouch.gesture == GestureType.Pinch)
			{
				amount = deltaPinch * pitchTouch.sensitivity;
			}
			
			transform.Rotate(-amount, 0, 0);
		}

		if (rollTouch.isActivated(currentGesture))
		{
			float amount = 0;
			if (rollTouch.gesture == GestureType.Swipe)
			{
				// Roll regarding local depth axis
				amount = Vector4.Dot(deltaSwipe, Vector3.right) * rollTouch.sensitivity;
			}
			else if (rollTouch.gesture == GestureType.Pinch)
			{
				amount = deltaPinch * rollTouch.sensitivity;
			}
			
			transform.Rotate(0, 0, amount);
		}
		
		if (verticalTranslationTouch.isActivated(currentGesture))
		{
			float amount = 0;
			if (verticalTranslationTouch.gesture == GestureType.Swipe)
			{
				// Translate vertically regarding local vertical axis
				amount = Vector4.Dot(deltaSwipe, Vector3.up) * verticalTranslationTouch.sensitivity;
			}
			else if (verticalTranslationTouch.gesture == GestureType.Pinch)
			{
				amount = deltaPinch * verticalTranslationTouch.sensitivity;
			}
			
			transform.Translate(0, amount, 0);
		}
		
		if (horizontalTranslationTouch.isActivated(currentGesture))
		{
			float amount = 0;
			if (horizontalTranslationTouch.gesture == GestureType.Swipe)
			{
				// Translate horizontally regarding local horizontal axis
				amount = Vector4.Dot(deltaSwipe, Vector3.right) * horizontalTranslationTouch.sensitivity;
			}
			else if (horizontalTranslationTouch.gesture == GestureType.Pinch)
			{
				amount = deltaPinch * horizontalTranslationTouch.sensitivity;
			}
			
			transform.Translate(amount, 0, 0);
		}
		
		if (depthTranslationTouch.isActivated(currentGesture))
		{
			float amount = 0;
			if (depthTranslationTouch.gesture == GestureType.Swipe)
			{
				// Translate depth (in and out) regarding local depth axis
				amount = Vector4.Dot(deltaSwipe, Vector3.up) * depthTranslationTouch.sensitivity;
			}
			else if (depthTranslationTouch.gesture == GestureType.Pinch)
			{
				amount = deltaPinch * depthTranslationTouch.sensitivity;
			}
			
			transform.Translate(0, 0, amount);
		}
	}

	/// <summary>
	/// Running in LateUpdate moves the camera after every Update this frame. A touch always takes
	/// precedence over the mouse.
	/// </summary>
	void LateUpdate() {
			
		if (Input.touches.Length > 0) {
			TouchUpdate();
		} else {
			MouseUpdate();
		}
	}
}
