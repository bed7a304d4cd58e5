/// <summary>
/// Visibility.
/// </summary>
public enum Visibility
{
	/// <summary>
	/// Dynamic is 0, so an unassigned Visibility field starts out Dynamic.
	/// </summary>
	Dynamic, //Visibilty can be turned on/off by player settings
	Static,  //visibility based on quality Deluxe/Mobile and Android and Metro
	Always,  //visibility always on
	None     //visibility deactivates itself;
}
