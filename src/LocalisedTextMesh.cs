/*
 * Sets a TextMesh's text to the localised string for stringID when Translate is called, using the
 * TextMesh on this GameObject if none is assigned.
 */
using UnityEngine;

//for static texts
public class LocalisedTextMesh : MonoBehaviour {

	public LocalisationManager.StringsIds stringID;
    public TextMesh textMesh;

	public void Translate()
	{		
		if(textMesh == null)
			textMesh = GetComponent<TextMesh>();

		if(textMesh != null)			
			textMesh.text = LocalisationManager.GetLocalisedString(stringID);
	}
}
