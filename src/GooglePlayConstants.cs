/*
 * Holds Android build and Google Play settings: bundle identifier, output file and product names,
 * build folder, version name and code, and the store public key.
 */
using UnityEngine;

public class GooglePlayConstants
{	
	public const string GooglePlayBundleIdentifierFull = "com.example.majormayhem";
	
	public const string GooglePlayFullBuildName = "MajorMayhemFull.apk";
	
	public const string GooglePlayFullProductName = "Mayhem";
	
	public const string GooglePlayBuildFolder = "AndroidBuilds";
	
	public const string GooglePlayVersionFull = "1.1.1";
	
	public const int versionCode = 5;
	
	public static string GooglePlayPublicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
}
