/// <summary>
/// Score values.
/// </summary>
public enum ScoreValues
{
	CharlieKill = 1,
	GrenadeKill = 5,
	/// <summary>
	/// Shares value 1 with CharlieKill, so converting 1 back to a name is ambiguous.
	/// </summary>
	ComboPoint = 1,
	Accuracy = 10,
	Pickup = 100,
	HatShot = 0,
	RapidKill = 0,
	MultiHit5 = 0,
	MultiHit10 = 0,
	MultiHit15 = 0,
	MultiHit20 = 0,
	BarrelKill = 0
}
