/*
 * Layers shake clips over an idle clip on this object's Animation, using each shake's scale as its
 * blend weight. The latest scale per clip is remembered. SetLayers sorts the clips by scale, then
 * by name, and assigns layers downward from the top. Replaying a running shake rewinds it instead
 * of cross-fading.
 */
using UnityEngine;
using System.Collections.Generic;

public class CameraShake : MonoBehaviour
{
	public AnimationClip idle; 


	List<AnimationScale> animationScales = new List<AnimationScale>();

	void Start()
	{
		animation.Play(idle.name);
	}

	/// <summary>
	/// Shakes the camera.
	/// </summary>
	/// <param name="shakeAnimation">Shake animation.</param>
	/// <param name="scale">Scale. 1 = normal animation, 2 = doubled animation</param>
	public void ShakeCamera(AnimationClip shakeAnimation, float scale)
	{
		if (!enabled)
			return;

		if (animation[shakeAnimation.name] == null)
			animation.AddClip(shakeAnimation, shakeAnimation.name);

		AnimationScale animationScale = animationScales.Find(animationScale=>animationScale.animaitonName == shakeAnimation.name);

		if (animationScale == null)
		{
			AnimationScale scaledAnimation = new AnimationScale();
			scaledAnimation.animaitonName = shakeAnimation.name;
			scaledAnimation.scale = scale;

			animationScales.Add(scaledAnimation);
			animationScale = scaledAnimation;
		}
		else
		{
			animationScale.scale = scale;
		}

		SetLayers();

		if (animation[shakeAnimation.name].enabled)
		{
			animation[shakeAnimation.name].time = 0;
		}
		else
		{
			animation.CrossFade(shakeAnimation.name);
		}


		// Sets the clip weight to scale over 0.01 seconds, so a scale of 2 plays the shake at
		// double weight.
		animation.Blend(shakeAnimation.name,scale,0.01f);
	}


	void SetLayers()
	{
		animationScales.Sort((scale1,scale2)=>{
			int result = scale1.scale.CompareTo(scale2.scale);
			if (result == 0)
				return scale1.animaitonName.CompareTo(scale2.animaitonName);

			return result;
		});

		// With idle plus two shakes scaled 0.5 and 2, the clip count is 3. The 0.5 shake gets
		// layer 2 and the 2 shake gets layer 1. Idle's layer is never changed here.
		int layer = animation.GetClipCount() -1;

		for (int i = 0;i < animationScales.Count;i++)
		{
			animation[animationScales[i].animaitonName].layer = layer;
			layer --;
		}	
	}

	private class AnimationScale
	{
		public string animaitonName;
		public float scale;
	}
}
