/*
 * Appends the current scene name, upper-cased, to a text mesh in debug builds, and blanks and
 * hides the mesh otherwise.
 */
using UnityEngine;

public class ShowLevelName : MonoBehaviour {

    public TextMesh textMesh;

    string originalText = string.Empty;

	// Use this for initialization
	void Start () {
        // The starting text is kept as a prefix, so each level load replaces the name instead of
        // appending it again.
        originalText = textMesh.text;
        if (Debug.isDebugBuild)
        {
            textMesh.renderer.enabled = Debug.isDebugBuild;
            textMesh.text = originalText + Application.loadedLevelName.ToUpper();
        }
        else
        {
            textMesh.text = string.Empty;
            textMesh.renderer.enabled = false;
        }
	}

    void OnLevelWasLoaded(int levelIndex)
    {
        if (Debug.isDebugBuild)
        {
            textMesh.renderer.enabled = Debug.isDebugBuild;
            textMesh.text = originalText + Application.loadedLevelName.ToUpper();
        }
    }
}
