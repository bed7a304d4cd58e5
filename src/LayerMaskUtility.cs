using System.Collections.Generic;
using UnityEngine;

/*
 * A lot of layer mark functionality is donded behind the scenes of unity. This
 * utility helps to more hand handle these transformations. Source code may be
 * easier to read from the git repo than the page the API points to so use
 * that instead: 
 * https://bitbucket.org/UnityTechnologiesGit/UnityCSReference/src/9168c927938cbac937b0ebdc596f10e8a0bd3c5e/Runtime/Export/Physics/Physics.cs?at=5.5&fileviewer=file-view-default#Physics.cs-258 
 */
//==============================================================================
public static class LayerMaskUtility
{
    //==========================================================================
    //==========================================================================
    #region Creation functions.

    //======================================================================
    public static LayerMask Create(params string[] layerNames)
    {
        return NamesToMask(layerNames);
    } // End: Create().

    //======================================================================
    public static LayerMask Create(params int[] layerIndices)
    {
        return IndicesToMask(layerIndices);
    } // End: Create().

    #endregion Creation functions.
    //==========================================================================
    //==========================================================================
    #region Transformation functions.

    //======================================================================
    public static LayerMask IndicesToMask(params int[] layerIndices)
    {
        LayerMask mask = 0;

        for (int i = 0; i < layerIndices.Length; i++)
        {
            // Ensure the shift fits in an integer.
            mask |= 1 << (layerIndices[i] & (MaxLayers - 1));
        } // End: for each layer.

        return mask;
    } // End: IndicesToMask().

    //======================================================================
    public static LayerMask NamesToMask(params string[] layerNames)
    {
        LayerMask mask = 0;

        for (int i = 0; i < layerNames.Length; i++)
        {
            // Ensure layer index is less than max layer for bitmask.
            int layer = LayerMask.NameToLayer(layerNames[i]);

            // Undefined layer names yield -1 and are skipped.
            if (layer < 0)
            {
                continue;
            }

            mask |= 1 << (layer & (MaxLayers - 1));
        } // End: for each layer.

        return mask;
    } // End: NamesToMask().

    //======================================================================
    public static LayerMask Inverse(this LayerMask original)
    {
        return ~original;
    } // End: Inverse().

    //======================================================================
    public static LayerMask AddToMask(this LayerMask original, params string[] layerNames)
    {
        return original | NamesToMask(layerNames);
    } // End: AddToMask().

    //======================================================================
    public static LayerMask AddToMask(this LayerMask original, params int[] layerIndicies)
    {
        return original | IndicesToMask(layerIndicies);
    } // End: AddToMask().

    //======================================================================
    // The API says: Note that as LayerMask is a bitmask and not a list, there
    // is no concept of including/excluding internally. Instead you work with
    // the bitmask that is returned and perform bitwise operators to get the
    // layers you want. To make things easier, we'll do that implicitly here.
    // I'm not sure why this is a struct rather than something like an enumerable
    // bitmask.
    public static LayerMask RemoveFromMask(this LayerMask original, params string[] layerNames)
    {
        LayerMask invertedOriginalMask = ~original;

        return ~(invertedOriginalMask | NamesToMask(layerNames));
    } // End: RemoveFromMask().

    //======================================================================
    public static LayerMask RemoveFromMask(this LayerMask original, params int[] layerIndicies)
    {
        LayerMask invertedOriginalMask = ~original;

        return ~(invertedOriginalMask | IndicesToMask(layerIndicies));
    } // End: RemoveFromMask().

    //======================================================================
    public static string[] MaskToNames(this LayerMask original)
    {
        List<string> names = new List<string>();

        for (int i = 0; i < MaxLayers; i++)
        {
            int shifted = 1 << i;

            if ((original & shifted) == shifted)
            {
                string layerName = LayerMask.LayerToName(i);

                // A mask may contain an unnamed layer in which case we ignore.
                // Not sure why anyone would have done that.
                if (!string.IsNullOrEmpty(layerName))
                {
                    names.Add(layerName);
                } // End: if (!string.IsNullOrEmpty(layerName)).
            } // End: if ((original & shifted) == shifted).
        } // End: For each layer.

        return names.ToArray();
    } // End: MaskToNames().

    //======================================================================
    public static int[] MaskToIndcies(this LayerMask original)
    {
        indiciesList.Clear();

        for (int i = 0; i < MaxLayers; i++)
        {
            int shifted = 1 << i;

            if ((original & shifted) == shifted)
            {
                indiciesList.Add(i);
            } // End: if ((original & shifted) == shifted).
        } // End: For each mask.

        return indiciesList.ToArray();
    } // End: MaskToNames().

    //======================================================================
    public static string MaskToString(this LayerMask original)
    {
        return MaskToString(original, ", ");
    } // End: MaskToString().

    //======================================================================
    public static string MaskToString(this LayerMask original, string delimiter)
    {
        return string.Join(delimiter, MaskToNames(original));
    } // End: MaskToString().

    #endregion Creation functions.
    //==========================================================================
    //==========================================================================
    #region Bit comparison functions.

    //======================================================================
    public static bool Contains(this LayerMask original, string layer)
    {
        return Contains(original, LayerMask.NameToLayer(layer));
    } // End: Contains().

    //======================================================================
    public static bool Contains(this LayerMask original, int layer)
    {
        int[] layers = MaskToIndcies(original);

        for (int i = 0; i < layers.Length; i++)
        {
            if (layers[i] == layer)
            {
                return true;
            } // End: if (layers[i] == layer).
        } // End: For each layer.

        return false;
    } // End: Contains().

    #endregion Bit comparison functions.
    //==========================================================================
    //==========================================================================
    #region Fields

    private const int MaxLayers = 32;
    private static List<int> indiciesList = new List<int>(MaxLayers);

    #endregion Fields.
    //==========================================================================
} // End: LayerMaskUtility.
