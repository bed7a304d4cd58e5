using UnityEngine;

//maintains the start point of a bullet tracer
public class BulletTracerAnchor : MonoBehaviour 
{
	private bool achorActive;
	
	public bool AnchorActive
	{
		get{return achorActive;}
		set{achorActive = value;}
	}
}
