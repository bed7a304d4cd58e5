/*
 * Holds compile-time string constants for the iOS build: names, bundle identifier, version, store
 * ID, a store affiliate entry and the build output folder.
 */
using UnityEngine;

public class IOSConstants
{
	public const string iTunesAffliateLinkMajorMayhem = "https://itunes.apple.com/us/app/major-mayhem/idAPP_ID?mt=8&uo=4&at=AFFILIATE_TOKEN";
	
	public const string iOSFullBuildName = "MajorMayhemFull";
	public const string iOSFullProductName = "Mayhem";
	public const string iOSBundleIdentifierFull = "com.example.majormayhem";	
	public const string iOSVersionFull = "2.3.2";
	public const string iTunesIDFull = "APP_ID";
	public const string iOSBuildFolder = "iOSBuilds";
}
