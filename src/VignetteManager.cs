/*
 * Keeps a vignette overlay scaled to the main camera's aspect ratio and runs a damage flash. The
 * overlay is built from a normal child and a damage child that are found by name in Awake.
 * SetValues rescales the object through the aspect curves only when the aspect changes.
 * PopToNormal stops any flash and shows only the normal child. The damage sequence swaps in the
 * damage child for one clip length, then swaps back.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Update also runs in the editor, so the aspect scaling can be seen while editing.
/// </summary>
[ExecuteInEditMode]
public class VignetteManager : MonoBehaviour {

	public AnimationClip damageAnimation;
	public AnimationClip returnToNormalAnimation;
	
	// hacks for mandatory development time scalings  
	public bool enableAspectScaling = true;
	private Vector3 normalScale = new Vector3(1f,1f,1f);
	
	// set if not null
	// this is like a LERP beween 1x1x1 (the default) and the status quo, 
	// input as a float, which is this games case is 1.333...(4/3) and 1.77777(16/9)
	// one of the values may need to be inverted
	public AnimationCurve aspectToX;
	public AnimationCurve aspectToY;
	
	// internally located
	private GameObject vignetteNormal;
	private GameObject vignetteDamage;

	// Override in inspector: removes dependecy on lookup by name
	public string vignetteDamageName = "VignetteDamage";
	public string vignetteNormalName = "GradVignette";
	
	// cached values to see if LERP values neeed computing
	private float lastAspect;
	
	// Called every update and manually when created
	void SetValues() {
		
		// if we should scaledown bad lookin developmemt art
		if(Camera.main!=null && enabled && enableAspectScaling) {
			
			// If aspect hasn't chnaged then do nothing, we already got it
			if(lastAspect <= Camera.main.aspect+0.01f && lastAspect >= Camera.main.aspect-0.01f ) {
				return;
			}
			lastAspect = Camera.main.aspect;
			
			// put the inputs through aspectX AND AspectY curves to get new scale for this object
			Vector3 newScale = transform.localScale;
			// An axis with no curve keeps its current local scale.
			if(aspectToX != null) {
					newScale.x = aspectToX.Evaluate(lastAspect);
			}
			if(aspectToY != null) {
				newScale.y = aspectToY.Evaluate(lastAspect);
			}
			transform.localScale = newScale;
		}
	}
		
	void Awake() {
		
		SetValues();
		
		// load normal and damage sub-objects for convenience
		Transform subTransform = null;
		// An empty name skips the lookup and leaves that child unset.
		if(vignetteNormalName!=string.Empty) {
			subTransform  = transform.FindChild(vignetteNormalName);
			if(subTransform != null) {
				vignetteNormal = subTransform.gameObject;
			}
		}

		
		if(vignetteDamageName!=string.Empty) {
			subTransform  = transform.FindChild(vignetteDamageName);
			if(subTransform != null) {
				vignetteDamage = subTransform.gameObject;
				// Activates the damage child here; PopToNormal in Start and OnEnable hides it
				// again.
				vignetteDamage.gameObject.SetActive(true);
			}
		}
	}

	void Update() {
		SetValues();
		
	}
	
	void Start () {
		PopToNormal();
	}
	
	void OnEnable() {
		PopToNormal();
	}
	
	public void StartDamageSquence () {
		if(enabled==false) {
			return;
		}
		// Cancels any running flash first, so a new hit restarts the sequence from the beginning.
		PopToNormal();
		StartCoroutine(DamageSequence());
	}
	
	public void PopToNormal() {
		if(enabled==false) {
			return;
		}
		
		// Stops the damage coroutine partway through, and the state set below replaces whatever it
		// left behind.
		StopAllCoroutines();
		if(animation != null) {
			animation.Stop();
		}
		
		if(vignetteNormal!=null)  {
			vignetteNormal.SetActive(true);
			vignetteNormal.renderer.enabled = true;
			
			// hack to put back skrewed up localScaling
			vignetteNormal.transform.localScale = normalScale;
		}
	
		if(vignetteDamage!=null)  {
			vignetteDamage.SetActive(false);
			vignetteDamage.renderer.enabled = false;
		}
	}
	
	/// <summary>
	/// Shows the damage child, plays and samples the damage clip, and waits for the clip's length.
	/// It then restores the normal child and plays the return animation. Nothing happens if the
	/// component is disabled or there is no damage child.
	/// </summary>
	IEnumerator DamageSequence() {
		
		if(enabled == true && vignetteDamage!=null) {
			vignetteDamage.SetActive(true);
			vignetteDamage.renderer.enabled = true;
			
			if(vignetteNormal!=null)  {
				vignetteNormal.SetActive(false);
				vignetteNormal.renderer.enabled = false;
			}
			
			if(animation != null) {
				animation.Play(damageAnimation.name);
				animation.Sample();
			}
			
			yield return new WaitForSeconds(animation != null ? animation[damageAnimation.name].length : damageAnimation.length);
			
			vignetteDamage.SetActive(false);
			vignetteDamage.renderer.enabled = false;

			if(vignetteNormal!=null)  {
				vignetteNormal.SetActive(true);
				vignetteNormal.renderer.enabled = true;
			}
			
			if(animation != null) {
				animation.Play(returnToNormalAnimation.name);
				animation.Sample();
			}
		}
	}

}
