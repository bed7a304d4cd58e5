/*
 * Orbits the transform around the world origin using mouse or touch input. Each frame LateUpdate
 * uses touch handling when any touch exists and mouse handling otherwise. Yaw, pitch and movement
 * toward or away from the origin each have a configuration that sets which button, modifier keys
 * or gesture and finger count enable it, and how much input is scaled. Moves along the view axis
 * scale with distance to the origin, so zoom speed grows with distance.
 */
using UnityEngine;
using System;

[AddComponentMenu("Camera-Control/Orbit")]
public class CameraControlOrbit : MonoBehaviour {

	[Serializable]
	public class Modifiers {
		public bool leftAlt = false;
		public bool leftControl = false;
		public bool leftShift = false;

		public bool checkModifiers() {
			// Every modifier must match exactly, so a configuration with no modifiers set stays
			// inactive while any of the three keys is held.
			return (leftAlt==Input.GetKey(KeyCode.LeftAlt))
				&& (leftControl==Input.GetKey(KeyCode.LeftControl))
					&& (leftShift==Input.GetKey(KeyCode.LeftShift));
		}
	}
	
	[Serializable]
	public class MouseControlConfiguration {
		public bool activate = false;
		public MouseButton mouseButton;
		public Modifiers modifiers;
		public float sensitivity;

		public bool isActivated() {
			return activate
				&& Input.GetMouseButton((int)mouseButton)
					&& modifiers.checkModifiers();
		}
	}
	
	[Serializable]
	public class MouseScrollConfiguration {
		public bool activate = false;
		public Modifiers modifiers;
		public float sensitivity;
		
		public bool isActivated() {
			return activate
				&& modifiers.checkModifiers();
		}
	}

	/// <summary>
	/// activate defaults to false in every configuration, so nothing moves until it is switched on.
	/// </summary>
	public MouseControlConfiguration yaw = new MouseControlConfiguration {mouseButton = MouseButton.Right, sensitivity = 1.0f};
	public MouseControlConfiguration pitch = new MouseControlConfiguration {mouseButton = MouseButton.Right, sensitivity = 1.0f};
	public MouseControlConfiguration depthTranslation = new MouseControlConfiguration { sensitivity = 2.0f };

	public MouseScrollConfiguration scroll = new MouseScrollConfiguration { sensitivity = 20.0f };
	
	public string mouseHorizontalAxisName = "Mouse X";
	public string mouseVerticalAxisName = "Mouse Y";
	public string scrollAxisName = "Mouse ScrollWheel";
	
	[Serializable]
	public class TouchControlConfiguration {
		public bool activate = false;
		public GestureType gesture;
		public int touchCount;
		public float sensitivity;

		public bool isActivated(GestureType currentGesture) {
			return activate
				&& Input.touches.Length == touchCount
					&& currentGesture != GestureType.Invalid
						&& currentGesture == gesture;
		}
	}

	public TouchControlConfiguration yawTouch = new TouchControlConfiguration { gesture = GestureType.Swipe, touchCount = 1, sensitivity = 1.0f};
	public TouchControlConfiguration pitchTouch = new TouchControlConfiguration { gesture = GestureType.Swipe, touchCount = 1, sensitivity = 1.0f};
	public TouchControlConfiguration depthTranslationTouch = new TouchControlConfiguration { gesture = GestureType.Pinch, touchCount = 2, sensitivity = 1.0f};

	private void MouseUpdate() {
		if(yaw.isActivated()) {
			float yaw = Input.GetAxis(mouseHorizontalAxisName) * this.yaw.sensitivity;
			transform.RotateAround(Vector3.zero, Vector3.up, yaw);
		}

		if(pitch.isActivated()) {
			float pitch = Input.GetAxis(mouseVerticalAxisName) * this.pitch.sensitivity;
			// Pitch turns about the transform's own right axis rather than world x, so it stays
			// correct after yaw.
			transform.RotateAround(Vector3.zero, transform.right, -pitch);
		}

		if(depthTranslation.isActivated()) {
			// Depth scales with distance to the origin: at distance 10 with sensitivity 2, an axis
			// value of 0.1 moves 2 units along local z.
			float depth = Input.GetAxis(mouseVerticalAxisName) * depthTranslation.sensitivity * transform.position.magnitude;
			transform.Translate(0.0f, 0.0f, depth);
		}

		if(scroll.isActivated()) {
			float depth = Input.GetAxis(scrollAxisName) * scroll.sensitivity * transform.position.magnitude;
			transform.Translate(0.0f, 0.0f, depth);
		}
	}

	private GestureType CurrentGesture() {
		if(Input.touches.Length == 0) { return GestureType.Invalid; }

		// A swipe needs every touch moving with a dot product of at least 0.3 against the first
		// touch's delta. The dot is not normalised, so tiny deltas fail, e.g. (0.5,0)·(0.5,0) =
		// 0.25.
		if(Input.touches[0].phase == TouchPhase.Moved) {
			Vector3 direction = Input.touches[0].deltaPosition;
			bool isSwipe = true;
			for(int i = 0; i < Input.touches.Length; ++i) {
				Touch t = Input.touches[i];
				if(t.phase != TouchPhase.Moved) { isSwipe = false; continue; }
				if(Vector3.Dot(direction, t.deltaPosition) < 0.3f) { isSwipe = false; }
			}
			if(isSwipe) { return GestureType.Swipe; }
		}

		if(Input.touches.Length == 2) {
			Touch t0 = Input.touches[0];
			Touch t1 = Input.touches[1];
			Vector3 prev = t1.position - t1.deltaPosition - (t0.position - t0.deltaPosition);
			Vector3 curr = t1.position - t0.position;
			if(curr.sqrMagnitude < prev.sqrMagnitude) { return GestureType.Pinch; }
		}

		return GestureType.Invalid;
	}

	private void TouchUpdate() {
		GestureType currentGesture = GestureType.Invalid;
		Vector3 swipeMovement = Vector3.zero;
		float pinchMovement = 0.0f;

		// LateUpdate calls this only when at least one touch exists, so touches[0] is present.
		if(Input.touches[0].phase == TouchPhase.Moved) {
			Vector3 direction = Input.touches[0].deltaPosition;
			bool isSwipe = true;
			for(int i = 0; i < Input.touches.Length; ++i) {
				Touch t = Input.touches[i];
				if(t.phase != TouchPhase.Moved) { isSwipe = false; continue; }
				if(Vector3.Dot(direction, t.deltaPosition) < 0.3f) { isSwipe = false; }
			}
			if(isSwipe) { currentGesture = GestureType.Swipe; swipeMovement = direction; }
		}

		// Pinch is tested only when no swipe was found, so two fingers moving together count as a
		// swipe.
		if(Input.touches.Length == 2 && currentGesture == GestureType.Invalid) {
			Touch t0 = Input.touches[0];
			Touch t1 = Input.touches[1];
			Vector3 curr = t1.position - t0.position;
			Vector3 prev = t1.position - t1.deltaPosition - (t0.position - t0.deltaPosition);
			// Any change in spacing counts as a pinch, and its sign is kept: positive when the
			// fingers spread, negative when they close.
			float pinchDifference = curr.magnitude - prev.magnitude;
			if(Mathf.Abs(pinchDifference) > 0.0f) {
				currentGesture = GestureType.Pinch;
				pinchMovement = pinchDifference;
			}
		}

		// A configuration acts only when its gesture and touchCount match; by default one-finger
		// swipes drive yaw and pitch, and two-finger pinches drive depth.
		if(yawTouch.isActivated(currentGesture)) {
			float yaw = 0.0f;
			if(yawTouch.gesture == GestureType.Swipe) {
				// The dot product takes the x part of the swipe delta in pixels, so with
				// sensitivity 1 a 5-pixel horizontal swipe yaws 5 degrees.
				yaw = Vector4.Dot(swipeMovement, Vector3.right) * yawTouch.sensitivity;
			} else if(yawTouch.gesture == GestureType.Pinch) {
				yaw = pinchMovement * yawTouch.sensitivity;
			}
			transform.RotateAround(Vector3.zero, Vector3.up, yaw);
		}

		if(pitchTouch.isActivated(currentGesture)) {
			float pitch = 0.0f;
			if(pitchTouch.gesture == GestureType.Swipe) {
				pitch = Vector4.Dot(swipeMovement, Vector3.up) * pitchTouch.sensitivity;
			} else if(pitchTouch.gesture == GestureType.Pinch) {
				pitch = pinchMovement * pitchTouch.sensitivity;
			}
			transform.RotateAround(Vector3.zero, transform.right, -pitch);
		}

		if(depthTranslationTouch.isActivated(currentGesture)) {
			float depth = 0.0f;
			if(depthTranslationTouch.gesture == GestureType.Swipe) {
				depth = Vector4.Dot(swipeMovement, Vector3.up) * depthTranslationTouch.sensitivity * transform.position.magnitude;
			} else if(depthTranslationTouch.gesture == GestureType.Pinch) {
				depth = pinchMovement * depthTranslationTouch.sensitivity * transform.position.magnitude;
			}
			transform.Translate(0.0f, 0.0f, depth);
		}
	}

	// Use this for initialization
	void Start () {
		// Faces the origin once at start; rotating around the origin and moving along local z keep
		// it facing there.
		transform.LookAt(Vector3.zero);
	}

	// Update is called once per frame
	void LateUpdate () {
		if(Input.touches.Length > 0) {
			TouchUpdate();
		} else {
			MouseUpdate();
		}
	}

	public enum MouseButton {
		Left = 0,
		Right = 1,
		Middle = 2,
		None = 3
	}

	public enum GestureType {
		Invalid = 0,
		Swipe = 1,
		Pinch = 2
	}
}
