/// <summary>
/// Platform.
/// </summary>
public enum Platform
{
	All,
	iOS,
	GooglePlay,
	MacAppStore,
	Standalone,
	Steam,
	Amazon,
	WinMetro,
	WP8,
	/// <summary>
	/// Last member, value 9, so appending after it keeps earlier values unchanged.
	/// </summary>
	AndroidJalneTix
}
