/*
 * Drives lighting through a day/night cycle. The object's animation states are held at speed zero,
 * and each LateUpdate sets their normalized time from normalisedStartTime plus the progression
 * built up so far. The animation moves marker transforms, whose local positions are then copied
 * into fog, ambient light and shader colours. One instance survives scene loads; a newer instance
 * takes the old one's materials and, in gameplay levels, its progress, then destroys it. Materials
 * are loaded from a Resources folder chosen by quality, and RefreshAllRenders sorts them into
 * lists by shader property on the first LateUpdate after Start or a level load.
 */
using UnityEngine;
using System.Collections.Generic;

public class DayNightCycle : MonoBehaviour
{
	// for Point of reference when editing time of day
	public Transform ambientColourHack;
	/// <summary>
	/// As with ambientColourHack, each marker's localPosition is read as data: x, y and z become r,
	/// g and b for colours; fogDistanceHack's x and z become fog start and end; colour2Hack's x
	/// becomes a grey level and its z the alpha.
	/// </summary>
	public Transform fogColourHack;
	public Transform fogDistanceHack;
	public Transform colour1Hack;
	public Transform colour2Hack;
	public Transform colour3Hack;

	public AnimationClip defaultLightingAnimation;

	// time of day start
	[HideInInspector]
	public int startSelected = 0; // this is a enum for day times in script DayParameterLibrary file cs: DayNightEditor
	[HideInInspector]
	public float normalisedStartTime = 0.0f; // this is progession value for controlling the start time
	[HideInInspector]
#pragma warning disable 0414
	[SerializeField]
	private float internalCycleLength; // this is set by cycle length propery
#pragma warning restore 0414
	/// <summary>
	/// Sets dayNightLengthScale to the reciprocal of the length; a length of 600 gives a scale of
	/// 1/600, so progression grows by 1 every 600 seconds of smoothed frame time.
	/// </summary>
	public float clycleLength
	{
		get
		{
			return internalCycleLength;
		}
		set
		{
			if (dayNightLengthScale > 0)
			{
				dayNightLengthScale = 1.0f;
			}
			
			internalCycleLength = value;
			dayNightLengthScale = 1.0f / internalCycleLength;
		}
	}

	// Fog Settings
	public float fogDistanceStart;
	public float fogDistanceEnd = 300.0f;
	public Color fogColor = Color.white;

	public LensFlare sunFlare;

	// Material Stuff
	public Material[] ambientMaterials;
	[HideInInspector]
	public string ambientName = "Ambient Light";
	[HideInInspector]
	public string ambientVariableName = "_AmbientColour";
	[HideInInspector]
	public Color ambientLightColor = Color.white;
	
	public Material[] colour1Materials;
	[HideInInspector]
	public string colour1Name = "Colour 1";
	[HideInInspector]
	public string colour1VariableName = "_GradeColour";
	[HideInInspector]
	public Color colour1 = Color.white;

	[HideInInspector]
	public float float1 = 0.0f;
	[HideInInspector]
	public string float1Name = "Float 1";
	[HideInInspector]
	public string float1VariableName = "_LightTime";
	public Material[] float1Materials;

	public Material[] colour2Materials;
	[HideInInspector]
	public string colour2Name = "Colour 2";
	[HideInInspector]
	public string colour2VariableName = string.Empty;
	[HideInInspector]
	public Color colour2 = Color.white;
	
	public Material[] colour3Materials;
	[HideInInspector]
	public string colour3Name = "Colour 3";
	[HideInInspector]
	public string colour3VariableName = string.Empty;
	[HideInInspector]
	public Color colour3 = Color.white;
	
	public Material[] assetMaterials;

	public string dayNightMaterialsFolder = "DayNightMaterials";
	public string dayNightDeluxeMaterialsFolder = "DayNightDeluxeMaterials";

	// speed setting
	[HideInInspector]
	[SerializeField]
	private float dayNightLengthScale = 1.0f;

	/// <summary>
	/// Reused buffer for RefreshMatrials, so sorting does not allocate a new list each time.
	/// </summary>
	private List<Material> newMaterials = new List<Material>(50); // max number for usage on any render, so as not to allocate more memory
	private float progression = 0.0f;

	private bool firstUpdate = true;

	private bool dayNightActivated = true;

	private static DayNightCycle dayNightCycleInstance = null;

	private List<AnimationState> animationStates = new List<AnimationState>(5);

	private List<Material> scratchMaterials = new List<Material>(200);

	public static DayNightCycle GetInstance()
	{
		return dayNightCycleInstance;
	}

	public static bool InstanceExists()
	{
		return (dayNightCycleInstance != null);
	}

	private void Awake()
	{
		InitLevel();
	}

	private void InitLevel()
	{
		SetDayNightCycleActive();
		progression = 0.0f;

		// An instance already exists from the previous scene, so this one takes over its materials
		// and is kept in its place.
		if (dayNightCycleInstance != null)
		{
			assetMaterials = dayNightCycleInstance.assetMaterials;
			
			// Progress and cycle settings carry over only when the new level runs the cycle (level
			// index 3 or above).
			if (dayNightActivated)
			{
				progression = dayNightCycleInstance.progression;
				normalisedStartTime = dayNightCycleInstance.normalisedStartTime;
				startSelected = dayNightCycleInstance.startSelected;
				clycleLength = dayNightCycleInstance.clycleLength;
			}

			// Destroying the old instance keeps the static reference pointing at a single
			// survivor.
			Destroy(dayNightCycleInstance.gameObject);
		}
		else
		{
			// Only the first instance loads materials from Resources; later ones inherit them.
			Object[] loadedMaterials = null;
			
			if (Qualities.quality == Quality.Deluxe)
			{
				loadedMaterials = Resources.LoadAll(dayNightDeluxeMaterialsFolder, typeof(Material));
			}
			else
			{
				loadedMaterials = Resources.LoadAll(dayNightMaterialsFolder, typeof(Material));
			}
			
			if (loadedMaterials != null)
			{
				assetMaterials = new Material[loadedMaterials.Length];
				for (int i = 0; i < loadedMaterials.Length; ++i)
				{
					assetMaterials[i] = loadedMaterials[i] as Material;
				}
			}
		}

		dayNightCycleInstance = this;
		DontDestroyOnLoad(gameObject);

		// Cached once so SetStateTime and Start can set every state without enumerating the
		// animation again.
		foreach (AnimationState state in animation)
		{
			animationStates.Add(state);
		}
	}

	/// <summary>
	/// The per-property arrays stay null until RefreshAllRenders runs again; the Set methods skip
	/// null arrays meanwhile.
	/// </summary>
	public static void LoseAllMaterialReferences()
	{
		// used when reloading assets
		if (dayNightCycleInstance != null)
		{
			dayNightCycleInstance.ambientMaterials = null;
			dayNightCycleInstance.colour1Materials = null;
			dayNightCycleInstance.float1Materials = null;
			dayNightCycleInstance.colour2Materials = null;
			dayNightCycleInstance.colour3Materials = null;
			dayNightCycleInstance.newMaterials.Clear();
			dayNightCycleInstance.scratchMaterials.Clear();
		}
	}

	private void SetDayNightCycleActive()
	{
		// day/night cycle only active in game world, not menus or cut scenes etc.
		dayNightActivated = (Application.loadedLevel >= 3);
		
		if (sunFlare != null)
			sunFlare.enabled = dayNightActivated;
	}

	/// <summary>
	/// The object persists across loads, so each new level resets to the default lighting clip and
	/// schedules a new material sort.
	/// </summary>
	void OnLevelWasLoaded(int level)
	{
		// set default lighting
		animation.Play(defaultLightingAnimation.name);
		
		SetDayNightCycleActive();

		firstUpdate = true;
	}

	private void Start()
	{
		// Speed zero stops the clips from advancing on their own; time is set by hand in
		// SetStateTime.
		foreach(AnimationState state in animationStates)
		{
			state.normalizedTime = normalisedStartTime;
			state.speed = 0.0f;
		}

		// set default lighting
		animation.Play(defaultLightingAnimation.name);
		SetStateTime();
		
		// Sample applies the pose at once, so the marker transforms hold the start values before
		// the first LateUpdate reads them.
		animation.Sample();
		
		firstUpdate = true;
	}

	private void SetStateTime()
	{
		if (dayNightActivated)
		{
			// The modulo binds to this frame's increment only, so progression itself keeps
			// growing; it is wrapped on the next line. Example: normalisedStartTime 0.75 and
			// progression 0.5 give statePos 0.25.
			progression += Time.smoothDeltaTime * dayNightLengthScale % 1.0f;
		}
		else
		{
			progression = 0.0f;
		}

		float statePos = (normalisedStartTime + progression) % 1.0f;

		foreach(AnimationState state in animationStates)
		{
			state.normalizedTime = statePos;
		}
	}

	private void SetMaterialVariables()
	{	        
		// Runs after animation, so the markers hold this frame's animated values.
		ambientLightColor.r = ambientColourHack.localPosition.x;
		ambientLightColor.g = ambientColourHack.localPosition.y;
		ambientLightColor.b = ambientColourHack.localPosition.z;

		fogColor.r = fogColourHack.localPosition.x;
		fogColor.g = fogColourHack.localPosition.y;
		fogColor.b = fogColourHack.localPosition.z;
		
		fogDistanceStart = fogDistanceHack.localPosition.x;
		fogDistanceEnd = fogDistanceHack.localPosition.z;
		
		RenderSettings.fogColor = fogColor;
		
		RenderSettings.ambientLight = ambientLightColor;
		
		RenderSettings.fogStartDistance = fogDistanceStart;
		RenderSettings.fogEndDistance = fogDistanceEnd;

		colour1.r = colour1Hack.localPosition.x;
		colour1.g = colour1Hack.localPosition.y;
		colour1.b = colour1Hack.localPosition.z;

		// colour2 is a grey level taken from x alone, with alpha from z.
		colour2.r = colour2.g = colour2.b = colour2Hack.localPosition.x;
		colour2.a = colour2Hack.localPosition.z;

		colour3.r = colour3Hack.localPosition.x;
		colour3.g = colour3Hack.localPosition.y;
		colour3.b = colour3Hack.localPosition.z;

		SetColourOnMaterials(ambientLightColor, ambientMaterials, ambientVariableName);
		SetColourOnMaterials(colour1, colour1Materials, colour1VariableName);
		SetFloatOnMaterials(float1, float1Materials, float1VariableName);
		SetColourOnMaterials(colour2, colour2Materials, colour2VariableName);
		SetColourOnMaterials(colour3, colour3Materials, colour3VariableName);
	}
	// called after animations
	public void LateUpdate()
	{
		if (animation == null)
		{
			return;
		}

		if (animation.enabled == false)
		{
			return;
		}

		if (firstUpdate)
		{
			firstUpdate = false;
			// Sorted here rather than in Start so the sort happens once per level, after loading.
			RefreshAllRenders();
		}

		// Outside play mode time is not advanced; only the marker values are applied.
		if (Application.isPlaying)
		{
			SetStateTime();
		}

		SetMaterialVariables();
	}

	private void SetColourOnMaterials(Color colour, Material[] materials, string variableName)
	{
		if (materials != null)
		{
			for (int i = 0; i < materials.Length; ++i)
			{
				Material material = materials[i];
				
				if (material == null)
				{
					continue;
				}
				
				if (material.HasProperty(variableName))
				{
					material.SetColor(variableName, colour);
				}
			}
		}
	}

	private void SetFloatOnMaterials(float value, Material[] materials, string variableName)
	{
		if (materials != null)
		{
			for (int i = 0; i < materials.Length; ++i)
			{
				Material material = materials[i];
				
				if (material == null)
				{
					continue;
				}
				
				if (material.HasProperty(variableName))
				{
					material.SetFloat(variableName, value);
				}
			}
		}
	}

	/// <summary>
	/// Builds an array of the materials that have the property, with nulls skipped and duplicates
	/// dropped; the array is empty if none match.
	/// </summary>
	public void RefreshMatrials(ref List<Material> allMaterials, ref Material[] materials, string variableName)
	{
		newMaterials.Clear();

		for (int i = 0; i < allMaterials.Count; ++i)
		{
			Material material = allMaterials[i];
			if (material == null)
			{
				continue;
			}
			
			if (material.HasProperty(variableName))
			{
				if (!newMaterials.Contains(material))
				{
					newMaterials.Add(material);
				}
			}
		}

		// ToArray makes a fresh array, so newMaterials can be cleared for the next property.
		materials = newMaterials.ToArray();
	}

	public void RefreshAllRenders()
	{
		scratchMaterials.Clear();
		
		if (assetMaterials != null)
		{
			scratchMaterials.AddRange(assetMaterials);
		}

		if (scratchMaterials.Count > 0)
		{
			RefreshMatrials(ref scratchMaterials, ref ambientMaterials, ambientVariableName);
			RefreshMatrials(ref scratchMaterials, ref colour1Materials, colour1VariableName);
			RefreshMatrials(ref scratchMaterials, ref float1Materials, float1VariableName);
			RefreshMatrials(ref scratchMaterials, ref colour2Materials, colour2VariableName);
			RefreshMatrials(ref scratchMaterials, ref colour3Materials, colour3VariableName);
		}

		// Cleared again so the scratch list holds no material references between refreshes.
		scratchMaterials.Clear();
	}
}
