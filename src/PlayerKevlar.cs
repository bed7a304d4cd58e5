/*
 * Holds a kevlar vest's mesh, wrap texture, standard and deluxe materials and impact effect; Copy
 * overwrites all five from another instance.
 */
using UnityEngine;

public class PlayerKevlar : MonoBehaviour
{
	void Awake()
	{
	}

	public void Copy(PlayerKevlar other)
	{
		kevlarMesh = other.kevlarMesh;
		kevlarWrap = other.kevlarWrap;
		kevlarMaterial = other.kevlarMaterial;
		kevlarMaterialDeluxe = other.kevlarMaterialDeluxe;
		impactEffect = other.impactEffect;
	}
	
	public Mesh kevlarMesh;
	public Texture kevlarWrap;
	public Material kevlarMaterial;
	public Material kevlarMaterialDeluxe;
	public GameObject impactEffect;
}
