/*
 * Adapts the object it sits on to the current build. On Awake it reads the platform, content,
 * quality and debug configuration from the static getters, and destroys the object if its own
 * restriction list rules that build out. Otherwise it applies, in order, the matching material,
 * local scale, local position, font and TextMesh text. Every match goes through
 * Restrictions.Available, where Default on either side matches anything. Init replaces null arrays
 * with empty ones beforehand.
 */
using UnityEngine;

public class BuildRestrictions : MonoBehaviour
{
    /// <summary>
    /// Each of these serializable pairs ties one Restrictions value to the setting used when that
    /// value matches the current build; the constructors only copy their arguments.
    /// </summary>
    [System.Serializable]
    public class MaterialPerRestriction
    {
        public Restrictions restrictions;
        public Material[] mat;

        public MaterialPerRestriction(Restrictions _restrictions, Material[] _mat)
        {
            restrictions = _restrictions;
            mat = _mat;
        }
    }

    [System.Serializable]
    public class LocalScalePerRestriction
    {
        public Restrictions restrictions;
        public Vector3 localScale;

        public LocalScalePerRestriction(Restrictions _restrictions, Vector3 _localScale)
        {
            restrictions = _restrictions;
            localScale = _localScale;
        }
    }

    [System.Serializable]
    public class LocalScalePerAspectRatio
    {
        public AspectRatio aspectRatio;
        public Vector3 localScale;

        public LocalScalePerAspectRatio(AspectRatio _aspectRatio, Vector3 _localScale)
        {
            aspectRatio = _aspectRatio;
            localScale = _localScale;
        }
    }

    [System.Serializable]
    public class LocalPositionPerRestriction
    {
        public Restrictions restrictions;
        public Vector3 localPosition;

        public LocalPositionPerRestriction(Restrictions _restrictions, Vector3 _localPosition)
        {
            restrictions = _restrictions;
            localPosition = _localPosition;
        }
    }

    [System.Serializable]
    public class LocalPositionPerAspectRatio
    {
        public AspectRatio aspectRatio;
        public Vector3 localPosition;

        public LocalPositionPerAspectRatio(AspectRatio _aspectRatio, Vector3 _localPosition)
        {
            aspectRatio = _aspectRatio;
            localPosition = _localPosition;
        }
    }

    /// <summary>
    /// ApplyFont applies the font and the material together.
    /// </summary>
    [System.Serializable]
    public class FontPerRestriction
    {
        public Restrictions restrictions;
        public Font font;
        public Material mat;

        public FontPerRestriction(Restrictions _restrictions, Font _font, Material _mat)
        {
            restrictions = _restrictions;
            font = _font;
            mat = _mat;
        }
    }

    [System.Serializable]
    public class TextMeshTextPerRestriction
    {
        public Restrictions restrictions;
        public string text;

        public TextMeshTextPerRestriction(Restrictions _restrictions, string _text)
        {
            restrictions = _restrictions;
            text = _text;
        }
    }

    /// <summary>
    /// Lists the builds this object may exist in (IncludeIn) or must not exist in (ExcludeFrom). An
    /// empty list keeps the object in every build.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    public Restrictions[] restrictions;
    public RestrictionType buildRestrictionType = RestrictionType.IncludeIn;
    public bool debug = false;
    /// <summary>
    /// When false, a rejected object in the editor is deactivated and destroyed immediately. When
    /// true, the deferred Destroy is used there as well.
    /// </summary>
    public bool neverDestroyImmeditely = false;
    /// <summary>
    /// When true, Awake skips both the keep-or-destroy check and all settings.
    /// </summary>
    public bool buildTimeOnlyRestrict = false;
    public MaterialPerRestriction[] materialPerRestriction;
    public LocalScalePerRestriction[] localScalePerRestriction;
    public LocalScalePerAspectRatio[] localScalePerAspectRatio;
    public LocalPositionPerRestriction[] localPositionPerRestriction;
    public LocalPositionPerAspectRatio[] localPositionPerAspectRatio;
    [HideInInspector]
    public FontPerRestriction[] fontPerRestriction;
    public TextMeshTextPerRestriction[] textMeshTextPerPlatform;

    void Awake()
    {
        FirstRun();
    }

    void FirstRun()
    {
        Init();
        // If BuildParameters has not run its Awake yet, these getters log errors and return the
        // BuildParameters field defaults.
        Restrictions thisRestriction = new Restrictions(Platforms.platform, Contents.content,
            Qualities.quality, DebugConfigs.debugConfig);

        if (!buildTimeOnlyRestrict)
        {
            ApplySpecifics(thisRestriction);
        }
    }

    void OnEnable()
    {
    }

    public void Init()
    {
        if (restrictions == null) restrictions = new Restrictions[0];
        if (materialPerRestriction == null) materialPerRestriction = new MaterialPerRestriction[0];
        if (localScalePerRestriction == null) localScalePerRestriction = new LocalScalePerRestriction[0];
        if (localScalePerAspectRatio == null) localScalePerAspectRatio = new LocalScalePerAspectRatio[0];
        if (localPositionPerRestriction == null) localPositionPerRestriction = new LocalPositionPerRestriction[0];
        if (localPositionPerAspectRatio == null) localPositionPerAspectRatio = new LocalPositionPerAspectRatio[0];
        if (fontPerRestriction == null) fontPerRestriction = new FontPerRestriction[0];
        if (textMeshTextPerPlatform == null) textMeshTextPerPlatform = new TextMeshTextPerRestriction[0];
    }

    public void ApplySpecifics(Restrictions _restriction)
    {
        ApplySpecifics(_restriction, true);
    }

    /// <summary>
    /// With applyRestrictions false, the keep-or-destroy check is skipped and only the settings are
    /// applied. With it true, a rejected object gets no further changes.
    /// </summary>
    public void ApplySpecifics(Restrictions _restriction, bool applyRestrictions)
    {
        if (applyRestrictions)
        {
            bool continueApplySpecifics = ApplyRestrictPlatform(_restriction);
            if (!continueApplySpecifics)
                return;
        }
        ApplyMaterial(_restriction);
        ApplyLocalScale(_restriction);
        ApplyLocalPosition(_restriction);
        ApplyFont(_restriction);
        ApplyTextMeshText(_restriction);
    }

    public bool ApplyRestrictPlatform(Restrictions _restrictions)
    {
        if (restrictions != null && restrictions.Length > 0)
        {
            bool result = false;
            for (int i = 0; i < restrictions.Length; i++)
            {
                if (_restrictions.Available(restrictions[i]))
                {
                    result = true;
                    break;
                }
            }

            // Example with IncludeIn: a single entry for platform iOS, with everything else
            // Default, finds a match in an iOS build and the object stays. In a build with a
            // different non-Default platform the entry conflicts, result stays false and the
            // object is destroyed. ExcludeFrom reverses both outcomes.
            if ((!result && buildRestrictionType == RestrictionType.IncludeIn)
                || (result && buildRestrictionType == RestrictionType.ExcludeFrom))
            {
                // currentPlatform is either not in includePlatforms
                // or is in excludePlatforms
                // therefore destroy this object.
                if(Application.isEditor && !neverDestroyImmeditely)
                {
					// Deactivating first hides the object at once. Passing true to
					// DestroyImmediate also allows destroying it when it is an asset.
					gameObject.SetActive(false);
                    Object.DestroyImmediate(gameObject, true);
                } 
                else 
                {
					// Destroy takes effect at the end of the frame. Returning false stops
					// ApplySpecifics either way.
					Object.Destroy(gameObject);
				}

                return false;
            }

            return true;
        }

        return true;
    }

    public void ApplyMaterial(Restrictions _restriction)
    {
        // renderer is the legacy Component shortcut and is null when the object has no Renderer;
        // in that case materials are left alone.
        if (materialPerRestriction != null && renderer != null)
        {
            // Unlike the other Apply methods, this loop has no break. Every matching entry with a
            // non-null array is applied, so the last one wins.
            foreach (MaterialPerRestriction specificRestriction in materialPerRestriction)
            {
                if (specificRestriction.restrictions.Available(_restriction) && specificRestriction.mat != null)
                {
                    renderer.sharedMaterials = specificRestriction.mat;
                }
            }
        }
    }

    public void ApplyLocalScale(Restrictions _restriction)
    {
        if (localScalePerRestriction != null)
        {
            // Here, as in the position, font and text methods, the first matching entry wins and
            // later matches are ignored.
            foreach (LocalScalePerRestriction specificRestriction in localScalePerRestriction)
            {
                if (specificRestriction.restrictions.Available(_restriction))
                {
                    transform.localScale = specificRestriction.localScale;
                    break;
                }
            }
        }
    }

    public void ApplyLocalPosition(Restrictions _restriction)
    {
        if (localPositionPerRestriction != null)
        {
            foreach (LocalPositionPerRestriction specificRestriction in localPositionPerRestriction)
            {
                if (specificRestriction.restrictions.Available(_restriction))
                {
                    transform.localPosition = specificRestriction.localPosition;
                    break;
                }
            }
        }
    }

    public void ApplyFont(Restrictions _restriction)
    {
        if (fontPerRestriction != null)
        {
            foreach (FontPerRestriction specificRestriction in fontPerRestriction)
            {
                if (specificRestriction.restrictions.Available(_restriction))
                {
                    // Needs both a TextMesh and a Renderer on this object.
                    GetComponent<TextMesh>().font = specificRestriction.font;
                    renderer.sharedMaterial = specificRestriction.mat;
                    break;
                }
            }
        }
    }

    public void ApplyTextMeshText(Restrictions _restriction)
    {
        if (textMeshTextPerPlatform != null)
        {
            foreach (TextMeshTextPerRestriction specificRestriction in textMeshTextPerPlatform)
            {
                if (specificRestriction.restrictions.Available(_restriction))
                {
                    // Overwrites the text the TextMesh had in the scene.
                    GetComponent<TextMesh>().text = specificRestriction.text;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Decides whether the restrictions list names the builds that keep this object or the builds
    /// that remove it.
    /// </summary>
    public enum RestrictionType
    {
        IncludeIn,
        ExcludeFrom
    }
}
