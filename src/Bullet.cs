/*
 * Base for projectiles that report a speed and launch toward a moving target.
 */
using UnityEngine;

public abstract class Bullet : MonoBehaviour
{
    public abstract float GetSpeed();
    public abstract void ShootAt(Vector3 targetPosition, Vector3 targetVelocit, PlayerMovement _playerMovement);
}
