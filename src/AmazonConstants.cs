using UnityEngine;

public class AmazonConstants
{
	//Recommended to use Bundle ID minus the OS, for instance com.bundle.toolbox minus android or ios
	//Use the variable below:
	public const string amazonBundleIdentifierFull = "com.examplepublisher.majormayhem";
	
	//Build Paths
	public const string amazonBuildFolder = "AmazonBuilds";
	
	//Version. 3 Digits (Major.Minor.PointRelease)
	public const string amazonVersionFull = "1.1.1";
	//Amazon Public Decoder Key (found in Mobile Associate Tools > Your Apps > Setup IAP > Public Key > Retrieve
	//Note: Upon first access the key will be empty. Retrieve the Key to continue.
	//Menu path: MSP menu > Settings > Gear Icon (Amazon Settings) > Your Apps > App Testing Tool > Setup IAP
	public static string AmazonPublicKey = "YOUR_AMAZON_PUBLIC_KEY";
	
	//Amazon Application ID. 
	//Menu path: MSP > Settings, then click the Amazon Settings Gear icon, then click Links.
	public const string amazonAppID = "YOUR_AMAZON_APP_ID";
	
	//Build number.
	public const int versionCode = 3;


	//Filenames
	public const string amazonFullBuildName = "MajorMayhemFull.apk";
	public const string amazonFullProductName = "Mayhem";

	public const string storePageURL = "http://www.amazon.com/gp/mas/dl/android?p=com.examplepublisher.majormayhem/";
}
