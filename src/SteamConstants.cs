/*
 * Holds build version strings and a community page link as compile-time constants.
 */
using UnityEngine;

public class SteamConstants
{
	public const string steamVersion = "1.0.0";
	public const string steamGreenlightVersion = "1.0.0";
	public const string greenlightSteamURL = "http://steamcommunity.com/sharedfiles/filedetails/?id=92569681";
}
