/*
 * Builds a small scene from a quality setting, the shared UI and an options panel, then taps the
 * music and sound toggles or calls MenuHelper directly and checks the audio state, the saved
 * PlayerPrefs and the toggle state shown. Persistence is tested by quitting, calling NewStart and
 * building the scene again, and the later assertions rely on the prefs written at quit outliving
 * that restart. Shown treats the toggle state whose object is still on the UI layer as the one the
 * player sees.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Every test begins with the Mobile options scene built by the constructor; a test that needs
/// another quality calls NewStart before building its own.
/// </summary>
public class SoundTests : TestWorld
{
    // The audio controller with its music, and an options panel: a music toggle (screen 496, 360) and a sound toggle
    // (screen 784, 360), each with an "on" and a "muted" state whose activation calls MenuHelper; SetVolumeTogglesState
    // shows the saved settings on them.
    const string Options = """
          { "id": "audio", "name": "AudioController", "components": [ { "type": "AudioControllerSingleton" }, { "type": "AudioVolumeControl", "id": "volume" } ] },
          { "name": "Music", "parent": "audio", "components": [ { "type": "AudioSource", "id": "track", "fields": { "loop": true } }, { "type": "AudioSource", "id": "oneShot" },
              { "type": "MusicController", "fields": { "musicSource": { "ref": "track" }, "oneShotSoundSource": { "ref": "oneShot" }, "defaultTrack": { "asset": "AudioClip", "name": "theme", "length": 60 } } } ] },
          { "id": "options", "name": "Options", "components": [ { "type": "SetVolumeTogglesState", "fields": { "musicMuteToggles": [ { "ref": "musicToggle" } ], "soundMuteToggles": [ { "ref": "soundToggle" } ] } } ] },
          { "id": "music", "name": "MusicToggle", "parent": "options", "layer": "UILayer", "position": [-2, 0, 0], "components": [ { "type": "BoxCollider" }, { "type": "UIElement" },
              { "type": "UIToggle", "id": "musicToggle", "fields": { "toggleStates": [
                  { "toggleStateObject": { "ref": "musicOn" }, "deactivatedLayerMask": ["Disabled"], "onActivatedEvent": { "ref": "musicUnmute" } },
                  { "toggleStateObject": { "ref": "musicOff" }, "deactivatedLayerMask": ["Disabled"], "onActivatedEvent": { "ref": "musicMute" } } ] } },
              { "type": "InvokerComponent", "id": "musicMute", "fields": { "invoker": { "listeners": [ { "listener": { "ref": "ui" }, "subListener": { "ref": "helper" }, "methodNameSimple": "MuteMusic",
                  "internal_parameters": [ { "paramType": "Bool", "boolParam": true } ] } ] } } },
              { "type": "InvokerComponent", "id": "musicUnmute", "fields": { "invoker": { "listeners": [ { "listener": { "ref": "ui" }, "subListener": { "ref": "helper" }, "methodNameSimple": "MuteMusic",
                  "internal_parameters": [ { "paramType": "Bool", "boolParam": false } ] } ] } } } ] },
          { "id": "musicOn", "name": "MusicOn", "parent": "music", "layer": "UILayer", "components": [ { "type": "TextMesh", "fields": { "text": "MUSIC ON" } } ] },
          { "id": "musicOff", "name": "MusicOff", "parent": "music", "layer": "UILayer", "components": [ { "type": "TextMesh", "fields": { "text": "MUSIC OFF" } } ] },
          { "id": "sound", "name": "SoundToggle", "parent": "options", "layer": "UILayer", "position": [2, 0, 0], "components": [ { "type": "BoxCollider" }, { "type": "UIElement" },
              { "type": "UIToggle", "id": "soundToggle", "fields": { "toggleStates": [
                  { "toggleStateObject": { "ref": "soundOn" }, "deactivatedLayerMask": ["Disabled"], "onActivatedEvent": { "ref": "soundUnmute" } },
                  { "toggleStateObject": { "ref": "soundOff" }, "deactivatedLayerMask": ["Disabled"], "onActivatedEvent": { "ref": "soundMute" } } ] } },
              { "type": "InvokerComponent", "id": "soundMute", "fields": { "invoker": { "listeners": [ { "listener": { "ref": "ui" }, "subListener": { "ref": "helper" }, "methodNameSimple": "MuteAllSound",
                  "internal_parameters": [ { "paramType": "Bool", "boolParam": true } ] } ] } } },
              { "type": "InvokerComponent", "id": "soundUnmute", "fields": { "invoker": { "listeners": [ { "listener": { "ref": "ui" }, "subListener": { "ref": "helper" }, "methodNameSimple": "MuteAllSound",
                  "internal_parameters": [ { "paramType": "Bool", "boolParam": false } ] } ] } } } ] },
          { "id": "soundOn", "name": "SoundOn", "parent": "sound", "layer": "UILayer", "components": [ { "type": "TextMesh", "fields": { "text": "SOUND ON" } } ] },
          { "id": "soundOff", "name": "SoundOff", "parent": "sound", "layer": "UILayer", "components": [ { "type": "TextMesh", "fields": { "text": "SOUND OFF" } } ] }
        """;

    public SoundTests() { Start("Mobile", Options); }

    /// <summary>
    /// Wraps the given objects into one scene with a BuildParameters object carrying the quality
    /// name and the shared UI from BootTests, so scene must be a comma-separated list of objects
    /// without the surrounding brackets.
    /// </summary>
    static void Start(string quality, string scene)
    {
        Spawn("{ \"objects\": [ { \"name\": \"Build\", \"components\": [ { \"type\": \"BuildParameters\", \"fields\": { \"qualitySetting\": \"" + quality + "\" } } ] },"
            + BootTests.UI + "," + scene + "] }");
        // One frame lets the spawned components start, so the saved settings are applied before
        // the test looks at them.
        Engine.Frame();
    }

    /// <summary>The toggle state the player sees: the one left on the UI layer.</summary>
    static string Shown(string toggle)
    {
        // Returns the name of the first state whose object is on UILayer, or null when every state
        // has been moved off it.
        foreach (UIToggle.ToggleState s in GameObject.Find(toggle).GetComponent<UIToggle>().toggleStates)
            if (s.toggleStateObject.layer == LayerMask.NameToLayer("UILayer")) return s.toggleStateObject.name;
        return null;
    }

    /// <summary>
    /// Index 0 is the looping music track, as it is declared before the one-shot source on the same
    /// object.
    /// </summary>
    static AudioSource Track { get { return GameObject.Find("Music").GetComponents<AudioSource>()[0]; } }

    [Fact]
    public void MutingMusicAndSoundIsSavedAndTheNextStartRestoresAndShowsIt()
    {
        Assert.True(Track.isPlaying);
        // The first tap moves the music toggle to its muted state, which calls MuteMusic(true) on
        // MenuHelper; the second does the same for all sound through MuteAllSound(true).
        Tap(new Vector2(496, 360));
        Tap(new Vector2(784, 360));
        Assert.False(Track.isPlaying);
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal("MusicOff", Shown("MusicToggle"));
        Application.Quit();                                          // prefs are written on quit

        // NewStart clears the running world; the checks below depend on the prefs written at quit
        // surviving it.
        NewStart();
        Start("Mobile", Options);
        // Muted music is stored as 1 under MuteMusic, and the rebuilt scene both keeps the track
        // stopped and shows the muted states.
        Assert.Equal(1, PlayerPrefs.GetInt("MuteMusic"));
        Assert.False(Track.isPlaying);
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal("MusicOff", Shown("MusicToggle"));
        Assert.Equal("SoundOff", Shown("SoundToggle"));
    }

    [Fact]
    public void OnDeluxeTheMusicToggleShowsTheSavedVolumeStepAndFullVolumeWhenNoneIsSaved()
    {
        // Deluxe music toggle: 0 full, 1 muted, 2-4 the volume steps below 0.49, 0.74 and 0.99.
        string steps = """
              { "id": "audio", "name": "AudioController", "components": [ { "type": "AudioControllerSingleton" }, { "type": "AudioVolumeControl" } ] },
              { "name": "Options", "components": [ { "type": "SetVolumeTogglesState", "fields": { "musicMuteToggles": [ { "ref": "toggle" } ] } } ] },
              { "id": "music", "name": "MusicToggle", "components": [ { "type": "UIToggle", "id": "toggle", "fields": { "toggleStates": [
                  { "toggleStateObject": { "ref": "s0" }, "deactivatedLayerMask": ["Disabled"] }, { "toggleStateObject": { "ref": "s1" }, "deactivatedLayerMask": ["Disabled"] },
                  { "toggleStateObject": { "ref": "s2" }, "deactivatedLayerMask": ["Disabled"] }, { "toggleStateObject": { "ref": "s3" }, "deactivatedLayerMask": ["Disabled"] },
                  { "toggleStateObject": { "ref": "s4" }, "deactivatedLayerMask": ["Disabled"] } ] } } ] },
              { "id": "s0", "name": "Full", "parent": "music" }, { "id": "s1", "name": "Muted", "parent": "music" }, { "id": "s2", "name": "Low", "parent": "music" },
              { "id": "s3", "name": "Half", "parent": "music" }, { "id": "s4", "name": "High", "parent": "music" }
            """;
        // The constructor has already built a Mobile scene, so a fresh start is needed before the
        // Deluxe one.
        NewStart();
        Start("Deluxe", steps);
        UIToggle toggle = GameObject.Find("MusicToggle").GetComponent<UIToggle>();
        // With no saved volume the toggle starts on state 0, full volume.
        Assert.Equal(0, toggle.CurrentToggleStateIndex);
        // The volume goes straight into the prefs and is saved by the quit that follows.
        PlayerPrefs.SetFloat("MusicVolume", 0.6f);
        Application.Quit();

        NewStart();
        Start("Deluxe", steps);
        // A saved 0.6 is not below 0.49 but is below 0.74, so the toggle shows state 3, Half.
        Assert.Equal(3, GameObject.Find("MusicToggle").GetComponent<UIToggle>().CurrentToggleStateIndex);
    }

    [Fact]
    public void AVolumeSetWhileMutedWaitsForTheUnmute()
    {
        MenuHelper helper = GameObject.Find("UI").GetComponent<MenuHelper>();
        // While all sound is muted, setting 0.5 leaves the listener at 0; the unmute then applies
        // the 0.5, which is also stored under Volume.
        helper.MuteAllSound(true);
        helper.SetAllVolume(0.5f);
        Assert.Equal(0f, AudioListener.volume);
        helper.MuteAllSound(false);
        Assert.Equal(0.5f, AudioListener.volume);
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("Volume"));
    }
}
