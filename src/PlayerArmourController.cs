/*
 * Tracks the player's helmet and kevlar, removes one piece per damage point and keeps the kevlar
 * mesh, material and hit effect matched to the current state. During robo kevlar a helmet prefab
 * is kept with no spawned instance, so HasHelmet can be true while HasArmour ignores it. Gaining a
 * missing piece heals one point through the Health found in Initialise, which Awake runs first.
 * Helmets are only worn while TaoZhuangNumber, re-read from PlayerPrefs before each check, exceeds
 * 2.
 */
using UnityEngine;

public class PlayerArmourController : MonoBehaviour
{
	
	
	public GameObject startingHelmet;
	public bool useStartingArmour = true;

	/// <summary>
	/// Overwritten via Copy by the equipped kevlar prefab; its dressed, naked and roboKevlar
	/// entries feed every visual swap.
	/// </summary>
	public EquipmentKevlar equipedKevlar;

	public string kevlarMeshNodeName;
	public string kevlarWrapVariable = "_MainTex";

	public Transform searchTransform;
	string kevlarParticlesNodeName = "Chest";
	string helmetParticlesNodeName = "Head";
	Transform kevlarParticlesSpawn;
	Transform helmetParticlesSpawn;
	public Transform KevlarParticlesSpawn{ get { return kevlarParticlesSpawn; } }
	public Transform HelmetParticlesSpawn{ get { return helmetParticlesSpawn; } }


	
	private SkinnedMeshRenderer kevlarMeshRenderer;
	float levelHurtCount;
	public float LevelHurtCount{ get { return levelHurtCount; } }
	
	GameObject currentHelmet;
	GameObject currentHelmetPrefab;
	public GameObject CurrentHelmetPrefab{ get { return currentHelmetPrefab; } }
	
	public Shootable shootable;
	
	/// <summary>
	/// While set, PutOnHelmet records only the prefab and PutOnKevlar skips the visual swap.
	/// </summary>
	bool roboKevlarActive;
	/// <summary>
	/// Missing pieces are put on, and heal, before roboKevlarActive is set, so their normal visuals
	/// appear first and are replaced below.
	/// </summary>
	public void ActivateRoboKevlar()
	{
		// Add kevlar if no kevlar
		if(!HasKevlar())
			PutOnKevlar();
			
		//Add Helmet if have no helmet;
		if(!HasHelmet())
		{
			if(PlayerPrefs.HasKey("TaoZhuangNumber"))
				Store.TaoZhuangNumber = PlayerPrefs.GetInt("TaoZhuangNumber");
			
			if(Store.TaoZhuangNumber>2)
			{	
				PutOnHelmet();
			}
		}
				
		normalFootsteps.enabled = false;
		roboFootsteps.enabled = true;
		
		SendMessage("Invincible", true);

		roboKevlarActive = true;

		SwapKevlarVisual(equipedKevlar.roboKevlar);

		// RemoveHelmet destroys the instance and clears the prefab, so the prefab is restored to
		// keep HasHelmet true for DeactiveRoboKevlar.
		GameObject holdHelmet = currentHelmetPrefab;
		if(HasHelmet()) RemoveHelmet(false);
		currentHelmetPrefab = holdHelmet; /* Keep helmet, even if it's invisible. */
	}
	
	public void DeactiveRoboKevlar()
	{
		SendMessage("Invincible", false);

		roboKevlarActive = false;
		//Check if Has kevlar
		if(hasKevlarOn)
			SwapKevlarVisual(equipedKevlar.dressed);
		else
			SwapKevlarVisual(equipedKevlar.naked);
			
		// With currentHelmet null and the prefab still set, this respawn of the helmet does not
		// heal.
		if(currentHelmetPrefab)
		{
			if(PlayerPrefs.HasKey("TaoZhuangNumber"))
				Store.TaoZhuangNumber = PlayerPrefs.GetInt("TaoZhuangNumber");
			
			if(Store.TaoZhuangNumber>2)
			{	
				PutOnHelmet(currentHelmetPrefab);
			}
		}
			
		normalFootsteps.enabled = true;
		roboFootsteps.enabled = false;
	
	}
	
	public bool RoboKevlarActive()
	{
		return roboKevlarActive;
	}
	
	
	bool hasKevlarOn;
	public bool HasKevlarOn{ get { return hasKevlarOn; } }
	Health playerHealth;
	bool initialised = false;
	
	public Footsteps normalFootsteps;
	public Footsteps roboFootsteps;

	private GameObject dynamicBin;
	
	void Awake() 
	{
		Initialise();

		// Subscribe to events
		Equipment.onEquippedPrefabChanged += OnEquippedPrefabChanged;
	}

	void OnDestroy()
	{
		// Unsubscribe from events
		Equipment.onEquippedPrefabChanged -= OnEquippedPrefabChanged;
	}

	public bool FullArmour()
	{
		return HasArmour() && HasHelmet();
	}

	/// <summary>
	/// Guarded so later calls do nothing; PutOnHelmet and PutOnKevlar rely on the Health found
	/// here.
	/// </summary>
	public void Initialise()
	{
		if(initialised)
		{
			return;
		}
		initialised = true;

		Transform kevlarMeshNode = transform.FindChildRecursive(kevlarMeshNodeName);
		if(kevlarMeshNode != null)
		{
			kevlarMeshRenderer = kevlarMeshNode.GetComponent<SkinnedMeshRenderer>();

			if(kevlarMeshRenderer == null)
			{
				Debug.LogError (GetType() + "Awake(): No kevlarMeshRenderer");
			}
		}


		kevlarParticlesSpawn = transform.FindChildRecursive(kevlarParticlesNodeName);
		helmetParticlesSpawn = transform.FindChildRecursive(helmetParticlesNodeName);
		
		GameObject playerGO = CachedUniqueTagObjectMap.GetObject("Player");
		if(playerGO!=null)
		{
			playerHealth = playerGO.GetComponent<Health>();
		}

		// Get bin object
		dynamicBin = DynamicBin.GetInstance().gameObject;
	}

	Transform FindHelmetAttachNode(string helmetAttachNodeName)
	{
		Transform helmetAttachNode = searchTransform.FindChildRecursive(helmetAttachNodeName);
		if(helmetAttachNode == null)
		{
			Debug.LogError (GetType() + "Awake(): No helmet Attach Node " + helmetAttachNodeName);
		}
		return helmetAttachNode;
	}
	
	void Start() 
	{
		// Check cases of putting reward than back to main menu then to start screen -> reward helmet will no set
		if(PlayerPrefs.HasKey("TaoZhuangNumber"))
			Store.TaoZhuangNumber = PlayerPrefs.GetInt("TaoZhuangNumber");

		// An equipped helmet becomes startingHelmet, which starting armour and respawn use; it is
		// worn here only if a helmet prefab is already held.
		GameObject equippedHelmet = Equipment.GetEquippedPrefab(Equipment.EquipmentType.Helmet);
		if(equippedHelmet != null)
		{
			startingHelmet = equippedHelmet;
			// Check cases of putting reward than back to main menu then to start screen -> reward helmet will no set
			if(HasHelmet() && Store.TaoZhuangNumber>2)
				PutOnHelmet(equippedHelmet);
		}
		
		GameObject equippedKevlar = Equipment.GetEquippedPrefab(Equipment.EquipmentType.Kevlar);
		if(equippedKevlar != null)
		{
			EquipmentKevlar newKevlar = equippedKevlar.GetComponent<EquipmentKevlar>();
			
			// The chosen visual matches the robo, worn or removed state.
			equipedKevlar.Copy(newKevlar);

			if(RoboKevlarActive())
			{
				SwapKevlarVisual(newKevlar.roboKevlar);
			}
			else if(HasKevlar())
			{
				SwapKevlarVisual(newKevlar.dressed);
			}
			else
			{
				SwapKevlarVisual(newKevlar.naked);
			}
		}
		
		if(useStartingArmour)
		{
			if(!HasHelmet() && startingHelmet != null && Store.TaoZhuangNumber>2)
				PutOnHelmet(startingHelmet);
				
			if(!HasKevlar() && equipedKevlar != null)
				PutOnKevlar(equipedKevlar.dressed);
		}
	}

	
	void OnRespawn(bool replenishHealth)
	{
		// Check cases of putting reward than back to main menu then to start screen -> reward helmet will no set
		if(PlayerPrefs.HasKey("TaoZhuangNumber"))
			Store.TaoZhuangNumber = PlayerPrefs.GetInt("TaoZhuangNumber");
		
		// TaoZhuangNumber is refreshed even when health is not replenished; only a replenishing
		// respawn restores missing pieces.
		if(!replenishHealth) return;
				
		if(!HasHelmet() && Store.TaoZhuangNumber>2) PutOnHelmet(startingHelmet);
		if(!HasKevlar()) PutOnKevlar(equipedKevlar.dressed);
	}
	
	/// <summary>
	/// When an instance exists, spawnEffect sends it FlyOff instead of destroying it here; either
	/// way the prefab is dropped, so HasHelmet turns false.
	/// </summary>
	public void RemoveHelmet(bool spawnEffect)
	{
		if(currentHelmet != null)
		{
			if(spawnEffect)
			{
				currentHelmet.SendMessage("FlyOff");
			}
			else
			{
				Destroy(currentHelmet);
			}
				
			currentHelmetPrefab = null; /* Lose reference to prefab */
			currentHelmet = null;
		}
	}
	
	public void PutOnHelmet()
	{
		PutOnHelmet(startingHelmet);
	}
	
	public void PutOnKevlar()
	{
		PutOnKevlar(equipedKevlar.dressed);
	}
	
	public void PutOnHelmet(GameObject helmet)
	{
		if(helmet == null)
		{
			Debug.LogWarning (GetType() + "PutOnHelmet(): Trying to put on null helmet.");
			return;
		}

		// Heals only when no helmet is held: a worn helmet is replaced without healing, and a
		// prefab kept through robo mode gets none.
		if(currentHelmet != null)
		{
			RemoveHelmet(false);
		}
		else if(currentHelmetPrefab == null)
		{
			playerHealth.Heal(1);
		}

		currentHelmetPrefab = helmet;
		
		// In robo mode only the prefab is stored; DeactiveRoboKevlar spawns it later.
		if(!RoboKevlarActive()) 
		{		
			Helmet helmetComponent = helmet.GetComponent<Helmet>();
			Transform helmetAttachNode = FindHelmetAttachNode(helmetComponent.attachNodeName);
			currentHelmet = Instantiate(helmet, helmetAttachNode.position, helmetAttachNode.rotation) as GameObject;
			currentHelmet.transform.parent = helmetAttachNode;
			currentHelmet.SendMessage("PutOn");
		}
	}
	
	public void RemoveKevlar()
	{
		// Without a naked visual the kevlar is kept on.
		if(equipedKevlar.naked == null)
		{
			Debug.LogWarning (GetType() + "RemoveKevlar(): No defaultKevlar.");
			return;
		}
		
		if(hasKevlarOn)
		{		
			if(equipedKevlar.flyOffEffect!=null)
			{
				GameObject instantiatedGO = Instantiate(equipedKevlar.flyOffEffect, transform.position, transform.rotation) as GameObject;			
				// The fly-off effect goes under the dynamic bin when one exists.
				if(dynamicBin) instantiatedGO.transform.parent = dynamicBin.transform;				
			}
			
			hasKevlarOn = false;
			SwapKevlarVisual(equipedKevlar.naked);
		}
	}
	
	public void PutOnKevlar(PlayerKevlar kevlar)
	{
		if(kevlar == null)
		{
			Debug.LogWarning (GetType() + "PutOnKevlar(): Trying to put on null kevlar.");
			return;
		}

		// Heals only when kevlar was off, so swapping one kevlar for another gives no heal.
		if(!hasKevlarOn)
		{
			playerHealth.Heal(1);
		}
		
		hasKevlarOn = true;
		
		if(!RoboKevlarActive()) 
			SwapKevlarVisual(kevlar);
	}


	void SwapKevlarVisual(PlayerKevlar kevlar)
	{
		if(kevlarMeshRenderer != null)
		{
			kevlarMeshRenderer.sharedMesh = kevlar.kevlarMesh;
			if(Qualities.quality == Quality.Deluxe) kevlarMeshRenderer.sharedMaterial = kevlar.kevlarMaterialDeluxe;
			else kevlarMeshRenderer.sharedMaterial = kevlar.kevlarMaterial;

			// The wrap texture goes on the shared material, changing it for every renderer that
			// shares it.
			kevlarMeshRenderer.sharedMaterial.SetTexture(kevlarWrapVariable, kevlar.kevlarWrap);
		}
		
		if(shootable != null)
		{
			shootable.hitEffect = kevlar.impactEffect;
		}
	}
	
	public void RemoveOneArmour()
	{	
		// Only a spawned helmet counts, so a prefab kept through robo mode is skipped and kevlar
		// is taken instead.
		if(currentHelmet != null)
		{
			RemoveHelmet(true);
		}
		else if(hasKevlarOn)
		{
			RemoveKevlar();
		}
	}
	
	public bool HasHelmet()
	{	
		return currentHelmetPrefab != null;
	}

	public bool HasKevlar()
	{	
		return hasKevlarOn;
	}
	
	public bool HasArmour()
	{	
		// Uses the helmet instance, not the prefab, unlike HasHelmet.
		return (currentHelmet != null || hasKevlarOn);
	}

	
	public void OnDamaged(Health.OnDamagedParameters parameters)
	{	
		levelHurtCount = levelHurtCount + parameters.damage;
		
		// Example: damage 2 with helmet and kevlar on removes the helmet, then the kevlar; points
		// beyond the armour held remove nothing.
		for(int i=0; i < parameters.damage; i++)
		{
			if(HasArmour())
				RemoveOneArmour();
		}
		// Checked once after the loop, so the tip shows whenever damage leaves no armour,
		// including when none was held.
		if(!HasArmour()) HudHandling.showTip=true;
			
	}
	
	void OnKill(bool gameOver)
	{
		// Restore starting state
		useStartingArmour = true;
	}


	void OnEquippedPrefabChanged(Equipment equipment)
	{
		
		if(PlayerPrefs.HasKey("TaoZhuangNumber"))
			Store.TaoZhuangNumber = PlayerPrefs.GetInt("TaoZhuangNumber");
		
		// At 2 or below any spawned helmet is destroyed with no effect before the event is
		// handled.
		if(Store.TaoZhuangNumber<=2)
		{
			RemoveHelmet(false);
		}
		
		// If armour is free, give kevlar and helmet to player
		if(equipment.FreeArmour)
		{
			PutOnKevlar();
			if(Store.TaoZhuangNumber>2)
				PutOnHelmet();
		}

		// Update helmet
		if(equipment.equipementType == Equipment.EquipmentType.Helmet)
		{
			// PutOnHelmet() wears startingHelmet, so setting it first swaps a held helmet for the
			// new one without healing.
			startingHelmet = equipment.EquipmentPrefab;
			
			if(HasHelmet() && Store.TaoZhuangNumber>2)
			{			
				PutOnHelmet();
			}
		}

		// Update kevlar
		if(equipment.equipementType == Equipment.EquipmentType.Kevlar)
		{
			GameObject equippedKevlar = equipment.EquipmentPrefab;

			if(equippedKevlar != null)
			{
				EquipmentKevlar newKevlar = equippedKevlar.GetComponent<EquipmentKevlar>();
				
				equipedKevlar.Copy(newKevlar);

				if(roboKevlarActive)
				{
					SwapKevlarVisual(equipedKevlar.roboKevlar);
				}
				else if(HasKevlar())
				{
					SwapKevlarVisual(equipedKevlar.dressed);
				}
				else
				{
					SwapKevlarVisual(equipedKevlar.naked);
				}
			}
		}
	}
}
