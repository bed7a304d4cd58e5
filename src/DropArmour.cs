/*
 * A DropItem that looks up the player's armour controller in Awake, passes its own dropOffset to
 * an optional DropPowerUp, and on Drop only forwards to that power-up drop.
 */
using UnityEngine;

public class DropArmour : DropItem {
	
	private PlayerArmourController armourController;

    public DropPowerUp powerupDrop;

	
	public  override void Awake(){
		
		armourController = CachedUniqueTagObjectMap.GetObject("Player").GetComponent<PlayerArmourController>();

        if (powerupDrop != null)
        {
            powerupDrop.dropOffset = dropOffset;
        }

		// The offset is copied before base.Awake runs.
		base.Awake();
	}
    public override void Drop()
    {
        if (powerupDrop != null)
        {
            powerupDrop.Drop();
        }
	}
}
