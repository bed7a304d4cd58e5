/// <summary>
/// Quality.
/// </summary>
public enum Quality 
{
	/// <summary>
	/// All is 0, so unassigned Quality fields default to All.
	/// </summary>
	All,
	Mobile,
	Deluxe
}
