/*
 * Compile-time settings for the regional Android build: package ID, APK name, product name, output
 * folder, version name and version code.
 */
using UnityEngine;
public class AndroidJalneTixConstants {

	public const string BundleIdentifierFull = "com.jalnetix.majormayhem";
	public const string FullBuildName = "MajorMayhemJalneTix.apk";

	public const string FullProductName = "Mayhem";

	public const string BuildFolder = "AndroidJalneTixBuilds";
	
	public const string VersionFull = "1.0.0";

	public const int versionCode = 1;
	
}
