/*
 * Keeps a serialized list of per-clip settings in step with the states of an Animation component
 * and applies them to it when the component starts. UpdateAttributes rebuilds the list from the
 * component's current states. Start then pushes each entry's layer, blend mode, weight, speed,
 * wrap mode, mixing transform and start time onto the matching state. The entries are kept sorted
 * by clip name.
 */
using System.Collections.Generic;

using UnityEngine;


public class AnimationSetup : MonoBehaviour
{
	/// <summary>
	/// Count comes after the twelve real entries, which matches the twelve flags in
	/// inspectorSettings.
	/// </summary>
	public enum InspectorSetting { OptionsShow, LayerShow, TimeShow, NormalizedTimeShow, RandomStartTimeShow, SpeedShow, WeightShow, BlendeModeShow, MixingTransformShow, WrapModeShow, PlayShow, ShowAll, Count }
	
	public Animation animationComponent;
	[SerializeField][HideInInspector] AnimationAttributes[] animationAttributes = new AnimationAttributes[0];
	/// <summary>
	/// Orders entries by clip name; UpdateAttributes only keeps entries whose clip is non-null, so
	/// Clip.name is set here.
	/// </summary>
	static System.Comparison<AnimationAttributes> compareByClipName = (attributes1, attrubutes2) => attributes1.Clip.name.CompareTo(attrubutes2.Clip.name);
	
	bool[] inspectorSettings = new bool[] { false, true, false, false, false, false, false, false, false, true, true, false, };
	
	public bool[] InspectorSettings { get {return inspectorSettings;} set {inspectorSettings = value;} }
	
	public bool resetOnEnable;
	public bool debugAnimationSetup;
	
	/// <summary>
	/// Unity calls this when the component is added or reset; it picks up this GameObject's
	/// Animation and drops all stored settings.
	/// </summary>
	void Reset()
	{
		animationComponent = null;
		if (animation != null) {
			animationComponent = animation;
		}
		animationAttributes = new AnimationAttributes[0];
	}
	
	/// <summary>
	/// Entries whose clip is still on the component keep their edited values, states without an
	/// entry get defaults, and entries whose clip is gone are dropped.
	/// </summary>
	public void UpdateAttributes()
	{
		if (animationComponent == null) {
			animationComponent = animation;
		}
		
		if (animationComponent == null) {
			if (debugAnimationSetup) {
				Debug.LogWarning(GetType().Name+": You need an Animation Component assigned. GameObject "+gameObject.name);
			}
			
			return;
		}

		// This list runs parallel to animationAttributes, so an index found in it also indexes the
		// array.
		List<AnimationClip> clips = new List<AnimationClip>();
		
		for (int i=0; i<animationAttributes.Length; ++i) {
			AnimationAttributes attributes = animationAttributes[i];
			clips.Add(attributes.Clip);
		}
		
		List<AnimationAttributes> newAttributes = new List<AnimationAttributes>();
		
		foreach (AnimationState state in animationComponent) {
			if (state.clip == null) {
				continue;
			}
			if (!clips.Contains(state.clip)) {
				newAttributes.Add(new AnimationAttributes(state));
			}
			else {
				// If two entries share a clip, IndexOf returns the first, so only that one is
				// kept.
				int index = clips.IndexOf(state.clip);
				animationAttributes[index].State = state;
				newAttributes.Add(animationAttributes[index]);
			}
			
		}
		
		newAttributes.Sort(compareByClipName);
		
		animationAttributes = newAttributes.ToArray();	
	} 
	
	public AnimationAttributes[] GetAnimationStates()
	{
		return animationAttributes;
	}
	
	[System.Serializable]
	public class AnimationAttributes
	{
		[SerializeField] int layerValue;
		public bool enabled;
		public float weight = 1.0f;
		public float speed = 1.0f;
		[SerializeField] float time;
		[SerializeField] float normalizedTime;
		public bool randomStartTime;
		public AnimationBlendMode blendMode;
		public Transform mixingTransform;
		public bool mixingTransformRecursive = true;
		public WrapMode wrapMode;

		[SerializeField] AnimationState state;
		[SerializeField] AnimationClip clip;
		
		
		public AnimationAttributes(AnimationState state)
		{
			layer = state.layer;
			enabled = false;
			weight = state.weight;
			speed = 1.0f;
			time = 0.0f;
			normalizedTime = 0.0f;
			randomStartTime = false;
			blendMode = state.blendMode;
			mixingTransform = null;
			mixingTransformRecursive = true;
			this.state = state;
			clip = state.clip;
			wrapMode = state.wrapMode;
		}
		
		/// <summary>
		/// Values outside the layer range are clamped, e.g. 40 is stored as 31 and -2 as 0.
		/// </summary>
		public int layer { get{return layerValue;} set {layerValue = Mathf.Clamp(value, 0, 31);} }
		
		public float Time {
			get{return time;}
			// The normalized time is derived from the state's length, e.g. 1.5 s on a 3 s clip
			// gives 0.5; with no state or zero length it stays 0.
			set {time = value; normalizedTime = 0.0f; if (state != null && state.length > 0.0f) {normalizedTime = time/state.length;}}
		}
		
		public float NormalizedTime {
			get {return normalizedTime;}
			// The value is clamped first, so 1.2 becomes 1 and the time becomes the full clip
			// length.
			set {normalizedTime = Mathf.Clamp(value, 0.0f, 1.0f); if (state != null) {time = state.length*normalizedTime;}}
		}
		
		/// <summary>
		/// Keeps the stored seconds and recomputes the normalized time against the new state's
		/// length.
		/// </summary>
		public AnimationState State {set {state = value; if (state != null) {normalizedTime = state.length > 0.0f ? time/state.length : 0.0f;}}}
		public AnimationClip Clip {get{return clip;}}
		
		/// <summary>
		/// The state is looked up by clip name, so it matches any state on the component whose name
		/// equals the clip's name.
		/// </summary>
		public void SetOnAnimationComponent(Animation animationComponent, bool debug)
		{
			if (clip == null) {
				if (debug) {
					Debug.LogWarning("AnimationSetup: An AnimationClip no longer exists. The animation will not be played on GameObject "+animationComponent.gameObject.name+".");
				}
				return;
			}
			
			if (animationComponent[clip.name] == null) {
				if (debug) {
					Debug.LogWarning(animationComponent.name+" does not contain animation state "+clip.name+".");
				}
				return;
			}
			
			
			animationComponent[clip.name].layer = layerValue;
			animationComponent[clip.name].blendMode = blendMode;
			animationComponent[clip.name].weight = weight;
			animationComponent[clip.name].speed = speed;
			animationComponent[clip.name].wrapMode = wrapMode;
			
			if (mixingTransform != null) {
				animationComponent[clip.name].AddMixingTransform(mixingTransform, mixingTransformRecursive);
			}
			
			// The start time is written after Play, so it is the last value applied to the state.
			if (enabled) {
				animationComponent.Play(clip.name);
			}
			
			if (randomStartTime) {
				// Picks a uniformly random point between the start and end of the clip.
				animationComponent[clip.name].normalizedTime = UnityEngine.Random.value;
			}
			else {
				animationComponent[clip.name].time = time;
			}
		}
		
	}
		
	/// <summary>
	/// This is public so that OnEnable can rerun it. With resetOnEnable set, the first activation
	/// applies the settings twice: once from OnEnable and once from Unity's own Start call.
	/// </summary>
	public void Start()
	{
		if (animationComponent == null) {
			animationComponent = animation;
		}
		
		if (animationComponent == null) {
			if (debugAnimationSetup) {
				Debug.LogWarning(GetType().Name+": You need an Animation Component assigned. GameObject "+gameObject.name);
			}
			
			return;
		}
		for (int i=0; i<animationAttributes.Length; ++i) {
			AnimationAttributes attributes = animationAttributes[i];
			attributes.SetOnAnimationComponent(animationComponent, debugAnimationSetup);
		}
	}
	
	void OnEnable()
	{
		if (resetOnEnable) {
			Start();
		}
	}
}
