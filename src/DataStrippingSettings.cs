/*
 * Holds global data-stripping switches, one overall and one per target platform, all starting
 * enabled. As plain static fields rather than constants, they can be changed at run time.
 */
using UnityEngine;

public class DataStrippingSettings
{
    public static bool dataStrippingEnabled = true;
    public static bool iOSDataStrippingEnabled = true;
    public static bool androidDataStrippingEnabled = true;
    public static bool amazonDataStrippingEnabled = true;
    public static bool flashDataStrippingEnabled = true;
    public static bool webDataStrippingEnabled = true;
    public static bool metroDataStrippingEnabled = true;
    public static bool wp8DataStrippingEnabled = true;
    public static bool standaloneDataStrippingEnabled = true;
}
