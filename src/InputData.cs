/*
 * Holds the state of one pointer (a finger, the mouse, or a mouse-driven fake touch) as fields
 * that can be copied and refilled. The constructors and the matching Initialise overloads fill a
 * record in the same three ways: empty and invalid, from a Unity Touch, or field by field from
 * another record. This lets an existing object be reused instead of a new one being allocated.
 * valid marks a live record and processed marks one already consumed, which PauseGameControl sets
 * on every record while the game is paused.
 */
using UnityEngine;

/// <summary>
/// Input data: This is the cached class that holds a nice representation of touches, mouse touches etc.
/// </summary>

public class InputData {
	
	// the type of input data.
	public enum InputDataType {
		/// <summary>
		/// Explicit values fix each type's integer, so stored or compared numbers stay the same if
		/// the members are reordered.
		/// </summary>
		Mouse = 0,
		FakeMouseTouch = 1,
		FingerTouch = 2
	};
	
	public Vector3 position = Vector3.zero;				// the current position of the touch or fake touch
	public Vector3 deltaPosition = Vector3.zero;		// the delta movement of the touch or fake touch per frame
	public Vector3 startPosition = Vector3.zero;		// the start position of the touch or fake touch
	public Vector3 totalDeltaPosition = Vector3.zero;	// the total delta movement of the touch or fake touch across its lifetime
	public float deltaTime = 0.0f;						// the deltatime of the last frame
	public float totalTime = 0.0f;						// the total time of the touch or fake touch lifetime
	/// <summary>
	/// When filled from a Touch, it starts at that frame's deltaTime, like totalTime.
	/// </summary>
	public float phaseTime = 0.0f;						// time since last phase update
	public int frameCount = 0;							// the number of frames this tocuh or fake touch has lived
	public int tapCount = 0;							// the number of taps this touch or fake touch has had
	public bool wasTap = false;							// set to true if the finger was tapped or time slowed
	
	public int id = 0;									// the fingerid or fake touch id
	public InputDataType type = InputDataType.FakeMouseTouch;	// the type of input data
	public bool valid = false;							// if the inputData is active or not
	public bool processed = false;						// if the inputData has already been processed or not
	public TouchPhase phase = TouchPhase.Ended;		// if the data was updated to our representation from a real touch, this is the phase
	
	/// <summary>
	/// Initializes a new instance of the <see cref="InputData"/> class.
	/// </summary>
	public InputData() {
		// The field initialisers already give zeros, FakeMouseTouch and TouchPhase.Ended, so this
		// record stays unused until valid is set.
		valid = false;									// valid = false! np-op init!
	}
	
	public InputData(Touch source) {
		// Touch.position is a Vector2, so z becomes 0; the start and running positions begin
		// equal, and the total delta begins as this frame's delta.
		position = startPosition = source.position; 
		deltaPosition = totalDeltaPosition = source.deltaPosition;
		deltaTime = source.deltaTime;
		// Both running times start at this frame's deltaTime rather than 0, so a touch already
		// counts its first frame, while frameCount starts at 0.
		totalTime = source.deltaTime;
		phaseTime = source.deltaTime;
		frameCount = 0;
		tapCount = source.tapCount;
		wasTap = false;
		
		id = source.fingerId;
		// A record built from a Touch is live and unconsumed at once.
		valid = true;
		processed = false;
		
		type = InputDataType.FingerTouch;
		phase = source.phase;										// finger touch so cache the phase
	}
	
	/// <summary>
	/// Initializes a new instance of the <see cref="InputData"/> class.
	/// </summary>
	/// <param name='other'>
	/// Other.
	/// </param>
	public InputData(InputData other) {
		position = other.position;
		deltaPosition = other.deltaPosition;
		startPosition = other.startPosition;
		totalDeltaPosition = other.totalDeltaPosition;
		deltaTime = other.deltaTime;
		totalTime = other.totalTime;
		phaseTime = other.phaseTime;
		frameCount = other.frameCount;
		tapCount = other.tapCount;
		wasTap = other.wasTap;
		
		id = other.id;
		// valid and processed are copied too, so a copy of a consumed record stays consumed.
		valid = other.valid;
		processed = other.processed;
		
		type = other.type;
		phase = other.phase;
	}
	
	/// <summary>
	/// np-op initialiser
	/// </summary>
	public void Initialise() {
		// Resets every field to the values given by the parameterless constructor and the field
		// initialisers, returning the record to the unused state.
		position = Vector3.zero;
		deltaPosition = Vector3.zero;
		startPosition = Vector3.zero;
		totalDeltaPosition = Vector3.zero;
		deltaTime = 0.0f; 
		totalTime = 0.0f; 
		phaseTime = 0.0f; 
		frameCount = 0; 
		tapCount = 0; 
		wasTap = false;
		
		id = 0; 
		valid = false; 
		processed = false;
		
		type = InputDataType.FakeMouseTouch;
		phase = TouchPhase.Ended;
	}
	
	/// <summary>
	/// Initialise the InputData with a Touch
	/// </summary>
	/// <param name='source'>
	/// Source.
	/// </param>
	public void Initialise(Touch source) {
		// Fills an existing object exactly as the Touch constructor fills a new one.
		position = startPosition = source.position; 
		deltaPosition = totalDeltaPosition = source.deltaPosition;
		deltaTime = source.deltaTime;
		totalTime = source.deltaTime;
		phaseTime = source.deltaTime;
		frameCount = 0;
		tapCount = source.tapCount;
		wasTap = false;
		
		id = source.fingerId;
		valid = true;
		processed = false;
		
		type = InputDataType.FingerTouch;
		phase = source.phase;										// finger touch so cache the phase
	}
	
	/// <summary>
	/// Initialise the InputData with another instance
	/// </summary>
	/// <param name='other'>
	/// Other.
	/// </param>
	public void Initialise(InputData other) {
		// Fills an existing object exactly as the copy constructor does. Every field is a value
		// type, so later changes to other do not reach this record.
		position = other.position;
		deltaPosition = other.deltaPosition;
		startPosition = other.startPosition;
		totalDeltaPosition = other.totalDeltaPosition;
		deltaTime = other.deltaTime;
		totalTime = other.totalTime;
		phaseTime = other.phaseTime;
		frameCount = other.frameCount;
		tapCount = other.tapCount;
		wasTap = other.wasTap;
		
		id = other.id;
		valid = other.valid;
		processed = other.processed;
		
		type = other.type;
		phase = other.phase;
	}
}
