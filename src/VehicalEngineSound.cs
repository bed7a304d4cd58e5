/*
 * Drives an engine sound from the speed of a rigidbody found by name under searchTansform. Awake
 * resolves the audio source and the tracks body. Start applies enabledOnStart. OnSpawn and OnKill
 * start and stop playback. Update eases pitch and volume toward speed-based targets. Enabling and
 * disabling the component unmutes and mutes the source.
 */
using UnityEngine;

// assumes this is attached to a object that has a tank tracks prefab (its children maybe) 
// looks for a body of the tracks by name and correlates the engine sound to the speed of the tank.
public class VehicalEngineSound : MonoBehaviour {

	public bool enabledOnStart;
	public Transform searchTansform;
	public AudioSource audioNode;
	
	// fix bad prefab
	public Transform volumeHack;
	
	public string tracksObjectName = "CharlieRigidbody";
	private Transform tracksBody;

	
	public float maxEnginePitch = 1.0f;
	public float maxoutSpeed   = 10.0f;
	public float blendSpeed	   = 0.05f;
	public float volume = 1.0f;
	public bool stopOnKill = true;
	float lastPitch = 1.0f;
	float lastVolume;
	/// <summary>
	/// Frame on which Start ran; Update does nothing on that frame.
	/// </summary>
	int startFrame;
	
	void Awake() {
		if (audioNode == null) {
			audioNode = audio;
		}
		// Stays silent until OnSpawn starts playback.
		if (audioNode != null) {
			audioNode.Stop();
		}
		
		if (searchTansform == null) {
			searchTansform = transform;
		}
		
		// in case we are the thing that has the rigidbody right there
		if(gameObject.name == tracksObjectName) {
			tracksBody = transform;
		} else {	
			// find in children recursive extension
			tracksBody = searchTansform.FindChildRecursive(tracksObjectName);
		}
	}

	void Start () {
		enabled = enabledOnStart;
		startFrame = Time.frameCount;
	}
	
	void OnSpawn() {
		enabled = true;	
		audioNode.Play();
	}
	
	void OnKill(bool gameOver) {
		if(stopOnKill) {
			audioNode.Stop();
		}
	}
	
	void Update() {
		
		if(audioNode== null) {
			Debug.LogError("VehicalEngineSound.Update(): audioNode is null, this shouldn't happen");
			enabled = false;
			return;
		}
		
		// spend init frame, so other start methods can run first (e.g. tank health component might want to set us agin)
		if (Time.frameCount == startFrame) {
			return;
		}
		
		if(volumeHack!=null) {
			volume = volumeHack.localPosition.x;
		}
		
		float speedMagnitude = 0.0f;
		
		if(tracksBody.rigidbody != null) {
			speedMagnitude = tracksBody.rigidbody.velocity.magnitude;
		}

		// Clamps speed so pitch never exceeds maxEnginePitch. For example, with maxoutSpeed 10,
		// maxEnginePitch 1.5 and speed 5, net = 1 + 0.5 × 0.5 = 1.25, and any speed of 10 or more
		// gives 1.5.
		speedMagnitude = Mathf.Min(speedMagnitude,maxoutSpeed);
		float net = 1.0f + (speedMagnitude / maxoutSpeed) * (maxEnginePitch-1.0f);

		// Moves a fraction blendSpeed × deltaTime of the remaining gap each frame, which is an
		// exponential ease toward net rather than a jump.
		lastPitch -= (lastPitch - net) * blendSpeed * Time.deltaTime;
		audioNode.pitch = lastPitch;
		
		// lastVolume starts at zero, so the sound fades up toward volume at the same rate as the
		// pitch.
		lastVolume -= (lastVolume - volume) * blendSpeed * Time.deltaTime;
		audioNode.volume = lastVolume;
	}
	
	void OnDisable() {
		if(audioNode!=null) {
			audioNode.mute = true;
		}
	}

	void OnEnable() {
		if(audioNode!=null) {
			audioNode.mute = false;
		}
	}	
	
	
}
