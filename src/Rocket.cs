using UnityEngine; 

public class Rocket : Ballistic
{
	public bool explodeOnTarget;
	
	private bool seeking;
	private bool predictPositionOnShoot;
	private Vector3 lastKnownShootablePosition = Vector3.zero;

	public float maxFlightCrazyness = 10f;
	public float minFlightCrazyness = 5f;
	public float CrazynessAmplitudeX = 1f; //sideways motion
	public float CrazynessAmplitudeY = 1f; //forward & back
		
	float yNoise = 1f;		
	float xNoise = 1f;	
	
	protected override void LaunchSpecific(Vector3 target, int newSprayId, PlayerGun.WeaponType newWeaponType)
	{        
		collider.enabled = true;
		
		if (shootableTarget != null)
		{
			seeking = shootableTarget.seekable;
			predictPositionOnShoot = shootableTarget.predictPositionOnShoot;		
		}
		else
		{
			predictPositionOnShoot = false;
			seeking = false;		
		} 
        
		UpdateSeekableVariables();
			
		yNoise = Mathf.Lerp(minFlightCrazyness * flightTime,maxFlightCrazyness * flightTime,Random.value);
		xNoise = Mathf.Lerp(minFlightCrazyness * flightTime, maxFlightCrazyness * flightTime, Random.value);

		if (Random.value > 0.5) yNoise = -yNoise;
		if (Random.value > 0.5) xNoise = -xNoise;
	}	
	
	void UpdateSeekableVariables()
	{
		if ( shootableTarget == null)
		{
			return;
		}
		
		lastKnownShootablePosition = shootableTarget.transform.position;	
	}

	void FixedUpdate()
	{
		if (launched)
		{
			UpdateSeekableVariables();			
			
			if (!fullCollisionOn && launchTime + flightTime - fullCollisionBufferTime < Time.time)
			{
				gameObject.layer = fullCollisionLayer;
				fullCollisionOn = true;
			}
				
			float time = Time.time - launchTime;			
			//this uses some maths to map the flight time onto 0-1, which we can then use for the wavey X and Z
			float timeFraction = time/flightTime; 

			//if we're seeking towards the target, then go towards 
			//(very similar to the code For the opposite, but the lerp time is aligned
			//to the time to hit, and at the end we use the current target position every time
			//we use the opposite lerp time here
			Vector3 waviness = new Vector3( Mathf.Sin(timeFraction * Mathf.PI * xNoise) * CrazynessAmplitudeX , 
				                            Mathf.Sin(timeFraction * Mathf.PI * yNoise) * CrazynessAmplitudeY, 
			                                0);
			
			if (seeking)
			{
				rigidbody.MovePosition( Vector3.Lerp(launchPosition, lastKnownShootablePosition, timeFraction) 
				                      + Vector3.Lerp(Vector3.zero, waviness, Mathf.Abs(timeFraction - 1f)));
			}
			else
			{
				rigidbody.MovePosition(launchPosition + velocity * time + Vector3.Lerp(Vector3.zero, waviness, Mathf.Abs(timeFraction - 1f)) );	
			}
			
			if (explodeOnTarget || seeking || predictPositionOnShoot)
			{
				if(timeFraction >= 1f)
				{					
					collider.enabled = false;
					
					if (seeking || predictPositionOnShoot)
					{
						transform.position = lastKnownShootablePosition;
					}
					
					Explosion explosion = Explode();
					explosion.InitiateExplosion(0);
				}
			}
		}
	}
}
