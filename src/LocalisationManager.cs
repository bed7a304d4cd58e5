using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Localisation manager sets up all the strings in a table to be read by objects in the game.
/// </summary>
public class LocalisationManager
{
	public enum StringsIds
	{
		NOTSET = 0,
		LEVEL_1,
		LEVEL_2,
		LEVEL_3,
		COUNT,
	}

	public static bool debugStrings = false; // Dev only, makes all strings set to "DEF_" + LANG_ID + "_" + Lang_STRING for easy checking for missing/uninitialised strings

	private static string[] strings;

	private static LanguageConstants constants;


	/// <summary>
	/// Fills the string table with the default strings.
	/// </summary>
	static LocalisationManager()
	{
		strings = new string[(int)StringsIds.COUNT];
		constants = new LanguageConstants();
        foreach(StringsIds id in Enum.GetValues(typeof(StringsIds)))
        {          
			if(id == StringsIds.COUNT)
				continue;

			string newString = string.Empty;

			string keyString = id.ToString();

			FieldInfo primaryKeyField = typeof(LanguageConstants).GetField(keyString, (BindingFlags.Static|BindingFlags.Public));
			if(primaryKeyField != null)
			{
				newString = primaryKeyField.GetValue(constants).ToString();
			}
			else
			{
				Debug.LogWarning("Localisation Warning: No Default string for StringId " + id.ToString() + ".");
				newString = "DEF_" + keyString + "_UNDEFINED";
			}


			if(debugStrings)
			{
				newString = "DEF_" + keyString + "_" + newString;
			}
			
			strings[(int)id] = newString;
        }
	}


	/// <summary>
	/// Gets the localised string.
	/// </summary>
	/// <returns>The localised string.</returns>
	/// <param name="id">Identifier.</param>
	public static string GetLocalisedString(StringsIds id)
	{
		int i = (int)id;
		if(i < strings.Length)
			return strings[i];
	
		return string.Empty;
	}
}
