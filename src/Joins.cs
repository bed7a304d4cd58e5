/// <summary>
/// Joins.
/// </summary>
public enum Joins
{
	/// <summary>
	/// Fill is 0 and therefore the default Joins value.
	/// </summary>
	Fill,
	Weld,
	None
}
