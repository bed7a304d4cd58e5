/*
 * Sets the speed and start time of the object's default animation clip once, at Start.
 */
using UnityEngine;

public class SwingBlade : MonoBehaviour 
{
	public float animationOffset;
	public float animationSpeed = 1.0f;
	
	void Start()
	{
		string clipName = animation.clip.name;
		animation[clipName].speed = animationSpeed;
		animation[clipName].time = animationOffset;
	}
}
