/*
 * The engine tags the pickups look up, in one spelling.
 */
public class Tags
{
	public const string PLAYER = "Player";
	public const string MAIN_CAMERA = "MainCamera";
}
