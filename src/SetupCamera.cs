/*
 * On Awake, points the FollowXYZ on this object at the object found by followObjectTag, and copies
 * the tag across.
 */
using UnityEngine;

public class SetupCamera : MonoBehaviour
{
    public string followObjectTag = "HeroModel";

    void Awake()
	{	
		FollowXYZ followScript = GetComponent<FollowXYZ>();
		
		followScript.followObject = CachedUniqueTagObjectMap.GetObject( followObjectTag ).transform;
		followScript.followObjectTag = followObjectTag;
	}
}
