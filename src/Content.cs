/// <summary>
/// Content.
/// </summary>
public enum Content 
{
	/// <summary>
	/// All is 0, the default for an unassigned Content field.
	/// </summary>
	All,
	Full,
	Lite,
	Demo,
	Freemium,
	GreenLightBundle
}
