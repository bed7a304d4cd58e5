/*
 * Groups naked, dressed and robo kevlar variants with a fly-off effect. Copy copies each variant
 * from another instance and takes its effect reference.
 */
using UnityEngine;

public class EquipmentKevlar : MonoBehaviour
{
	public PlayerKevlar naked;

	public PlayerKevlar dressed;

	public PlayerKevlar roboKevlar;

	public GameObject flyOffEffect;

	public void Copy(EquipmentKevlar other)
	{
		naked.Copy(other.naked);
		dressed.Copy(other.dressed);
		roboKevlar.Copy(other.roboKevlar);
		flyOffEffect = other.flyOffEffect;
	}
}
