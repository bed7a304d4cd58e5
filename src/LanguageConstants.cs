/*
 * The default strings LocalisationManager reads into its table, one field named after each of its
 * StringsIds.
 */
public class LanguageConstants
{
	public static string NOTSET = string.Empty;
	public static string LEVEL_1 = "LEVEL 1";
	public static string LEVEL_2 = "LEVEL 2";
	public static string LEVEL_3 = "LEVEL 3";
}
