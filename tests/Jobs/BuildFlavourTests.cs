/*
 * Checks how BuildRestrictions components react to a BuildParameters object spawned in the same
 * scene. Objects whose restrictions don't fit the build are removed, and per-restriction lists
 * pick a text, scale, position or material. ScreenDump.Text() lists each remaining text object as
 * its path and quoted text, one per line, so one comparison shows both which objects survived and
 * what they display. The last test pushes a menu whose activation translates a child label.
 */
using UnityEngine;
using Xunit;

/// <summary>Jobs 37 and 38: the build's flavour keeps, strips or alters objects; localised texts.</summary>
public class BuildFlavourTests : MetaJobWorld
{
    /// <summary>
    /// A JSON object, not a whole scene: the first test splices it into its object list, giving a
    /// GooglePlay, Freemium build that names no quality.
    /// </summary>
    const string GooglePlayBuild = """{ "name": "Build", "components": [ { "type": "BuildParameters", "fields": { "platformSetting": "GooglePlay", "contentSetting": "Freemium" } } ] }""";

    [Fact]
    public void TheBuildKeepsStripsAndAltersItsObjects()
    {
        // Against that build: GameCenterButton allows iOS only and is removed; RateButton allows
        // iOS or GooglePlay, and one match keeps it; UpgradeButton excludes Freemium, which this
        // build is; StoreLabel has no object restrictions, stays, and takes the GooglePlay text.
        Spawn("{ \"objects\": [ " + GooglePlayBuild + """
            , { "name": "GameCenterButton", "components": [ { "type": "TextMesh", "fields": { "text": "Game Center" } },
                  { "type": "BuildRestrictions", "fields": { "restrictions": [ { "platform": "iOS" } ] } } ] },
              { "name": "RateButton", "components": [ { "type": "TextMesh", "fields": { "text": "Rate" } },
                  { "type": "BuildRestrictions", "fields": { "restrictions": [ { "platform": "iOS" }, { "platform": "GooglePlay" } ] } } ] },
              { "name": "UpgradeButton", "components": [ { "type": "TextMesh", "fields": { "text": "Upgrade" } },
                  { "type": "BuildRestrictions", "fields": { "restrictions": [ { "content": "Freemium" } ], "buildRestrictionType": "ExcludeFrom" } } ] },
              { "name": "StoreLabel", "components": [ { "type": "TextMesh", "fields": { "text": "App Store" } },
                  { "type": "BuildRestrictions", "fields": { "textMeshTextPerPlatform": [ { "restrictions": { "platform": "GooglePlay" }, "text": "Google Play" } ],
                                                             "localScalePerRestriction": [ { "restrictions": { "quality": "Mobile" }, "localScale": [2, 2, 1] } ] } } ] } ] }
            """);
        Engine.Frame();
        Assert.Equal("RateButton \"Rate\"\nStoreLabel \"Google Play\"\n", ScreenDump.Text());
        // The scale entry asks for quality Mobile while the build sets none, so the expected (2,
        // 2, 1) means an unset quality counts as Mobile.
        Assert.Equal(new Vector3(2, 2, 1), GameObject.Find("StoreLabel").transform.localScale);
    }

    [Fact]
    public void OnlySettingsForThisBuildApplyAllMatchesAnyAndTheFirstTextWins()
    {
        // For this Standalone, Deluxe build the iOS text fails and the Deluxe text matches, so the
        // empty catch-all after it is never used. The position entry needs debugConfig Test, which
        // is unset, so the position stays zero. Both material entries match, and the expected
        // Sharp means a later matching material replaces an earlier one.
        Spawn("""
            { "objects": [ { "name": "Build", "components": [ { "type": "BuildParameters", "fields": { "platformSetting": "Standalone", "qualitySetting": "Deluxe" } } ] },
                           { "name": "Title", "components": [ { "type": "TextMesh", "fields": { "text": "Title" } }, { "type": "MeshRenderer" },
                               { "type": "BuildRestrictions", "fields": {
                                   "textMeshTextPerPlatform": [ { "restrictions": { "platform": "iOS" }, "text": "iPhone" }, { "restrictions": { "quality": "Deluxe" }, "text": "Deluxe" },
                                                                { "restrictions": {}, "text": "Any build" } ],
                                   "localPositionPerRestriction": [ { "restrictions": { "debugConfig": "Test" }, "localPosition": [9, 9, 9] } ],
                                   "materialPerRestriction": [ { "restrictions": {}, "mat": [ { "asset": "Material", "name": "Plain" } ] },
                                                               { "restrictions": { "platform": "Standalone" }, "mat": [ { "asset": "Material", "name": "Sharp" } ] } ] } } ] } ] }
            """);
        GameObject title = GameObject.Find("Title");
        Assert.Equal("Deluxe", title.GetComponent<TextMesh>().text);
        Assert.Equal(Vector3.zero, title.transform.localPosition);
        Assert.Equal("Sharp", title.renderer.sharedMaterial.name);
    }

    [Fact]
    public void AMenuShowsItsLocalisedText()
    {
        // OnActivate points at the menu's own object, whose InvokerComponent calls Translate on
        // the label; the label's TextMesh starts empty, so any text seen comes from translating
        // LEVEL_2.
        Spawn("""
            { "objects": [ { "id": "menus", "name": "Menus", "components": [ { "type": "UIMenuManager", "fields": { "menus": [ { "ref": "select" } ] } } ] },
                           { "id": "select", "name": "LevelSelect", "active": false, "components": [ { "type": "UIMenu", "fields": { "OnActivate": { "ref": "select" } } },
                               { "type": "InvokerComponent", "fields": { "invoker": { "listeners": [ { "listener": { "ref": "label" }, "subListenerTypeName": "LocalisedTextMesh", "methodNameSimple": "Translate" } ] } } } ] },
                           { "id": "label", "name": "Label", "parent": "select", "components": [ { "type": "TextMesh" }, { "type": "LocalisedTextMesh", "fields": { "stringID": "LEVEL_2" } } ] } ] }
            """);
        UIMenuManager.GetInstance().ShowMenu("LevelSelect", UIMenuManager.StackOptions.Push);
        Assert.Equal("LevelSelect/Label \"LEVEL 2\"\n", ScreenDump.Text());
    }
}
