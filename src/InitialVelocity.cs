/*
 * Gives a rigidbody its starting linear and angular velocity, either in Start or when an OnKill
 * message arrives. Each axis marked in randomAxis is randomised within plus or minus its initial
 * value, and extra random jitter can be added on each axis. Optionally, the x and y velocities are
 * skewed toward the screen centre, and the rotation can be set from Euler angles.
 */
using UnityEngine;

public class InitialVelocity : MonoBehaviour
{
	public enum SetVelocityWhen
	{
		Start,
		OnKill
	};
	public SetVelocityWhen setVelocityWhen;
	public Rigidbody rigidbodyNode;
	public Vector3 initialLinearVelocity = Vector3.zero;
	public Vector3 additionalRandomLinearVelocity = Vector3.zero;
	public Vector3 initialAngularVelocity = Vector3.zero;
	public bool additionalVelocity=false;
	public bool useInitialAngle = true;
	public Vector3 initialAngle = Vector3.zero;
	public Vector3 randomAxis = Vector3.zero;
	public bool skewRandomAxisIntoCenter = false;
	public Camera cam;
	
	void Start()
	{
		if ( rigidbodyNode == null )
		{
			rigidbodyNode = rigidbody;
		}
		
		if (skewRandomAxisIntoCenter)
		{
			// The camera is fetched only when skewing is on. SetVelocity skips the skew if cam is
			// null.
			cam = CachedUniqueTagObjectMap.GetObject("MainCamera").GetComponent<Camera>();
		}
		
		if ( setVelocityWhen == SetVelocityWhen.Start )
		{
			SetVelocity();
		}
	}
	
	public void SetVelocity()
	{
		if (rigidbodyNode == null)
		{
			return;
		}
						
		Vector3 direction = initialLinearVelocity;

		// first generate vector direction
		if ( skewRandomAxisIntoCenter && cam != null )
		{
			Vector3 screenPosition = cam.WorldToViewportPoint(transform.position);
			// Example: viewport x of 0.75 and initial x of 4 give direction x = 4 × 0.25 × 2 = 2.
			// The random x in [-4, 4] then becomes [-6, 2], which pushes an object on the right
			// back toward the centre.
			direction.x = direction.x * (screenPosition.x - 0.5f) * 2;
			direction.y = direction.y * (screenPosition.y - 0.5f) * 2;
		}	
			
		Vector3 velocity = initialLinearVelocity;

		// Each randomAxis component acts as a flag at 0.5 or above. The z axis is never skewed.
		if ( randomAxis.x >= 0.5f )
		{
			velocity.x = Random.Range(-velocity.x, velocity.x);
			if (skewRandomAxisIntoCenter)
			{
				velocity.x -= direction.x;
			}
		}

		if ( randomAxis.y >= 0.5f )
		{
			velocity.y = Random.Range(-velocity.y, velocity.y);
			if (skewRandomAxisIntoCenter)
			{
				velocity.y -= direction.y;
			}
		}
		
		if ( randomAxis.z >= 0.5f )
		{
			velocity.z = Random.Range(-velocity.z, velocity.z);
		}

		if ( additionalRandomLinearVelocity.x > 0)
		{
			velocity.x += Random.Range(-additionalRandomLinearVelocity.x, additionalRandomLinearVelocity.x);
		}
		
		if ( additionalRandomLinearVelocity.y > 0)
		{
			velocity.y += Random.Range(-additionalRandomLinearVelocity.y, additionalRandomLinearVelocity.y);
		}
		
		if ( additionalRandomLinearVelocity.z > 0)
		{
			velocity.z += Random.Range(-additionalRandomLinearVelocity.z, additionalRandomLinearVelocity.z);
		}

		// When additionalVelocity is false, the existing velocities are replaced. When it is true,
		// the values are added as an instant velocity change that ignores mass.
		if (!additionalVelocity)
		{
			rigidbodyNode.velocity = velocity;
			rigidbodyNode.angularVelocity = initialAngularVelocity;
		}
		else
		{
			rigidbodyNode.AddForce(velocity, ForceMode.VelocityChange);
			rigidbodyNode.AddTorque(initialAngularVelocity, ForceMode.VelocityChange);
		}
		
		if ( useInitialAngle )
		{
			Quaternion newQuaternion = Quaternion.identity;
			// The rotation is set absolutely from initialAngle, not added to the current rotation.
			newQuaternion.eulerAngles = initialAngle;
			rigidbodyNode.MoveRotation(newQuaternion);
		}
	}

	void OnKill(bool gameOver)
	{
		if ( setVelocityWhen == SetVelocityWhen.OnKill)
		{
			SetVelocity();
		}
	}
}
