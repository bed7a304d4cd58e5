/// <summary>
/// Debug config.
/// </summary>
public enum DebugConfig 
{
	/// <summary>
	/// All is 0, so unassigned DebugConfig fields read as All.
	/// </summary>
	All,
	Release,
	Test
}
