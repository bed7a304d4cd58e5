/*
 * Checks that the persistent audio controllers react to level loads and music cues. Spawn builds
 * the spawn scene's persistent objects, and LoadLevel then loads a level by index. Level 4's
 * LevelData supplies the theme and ambience clips, and Engine.Seconds advances time through the
 * fades. Each clip asset has a length, so the hand-off from an intro to its loop can be timed. The
 * tests read the Music and Ambience audio sources by object name to check clip, volume, loop and
 * playing state.
 */
using UnityEngine;
using Xunit;

/// <summary>Job 36: music and ambience per level.</summary>
public class MusicTests : MetaJobWorld
{
    // The spawn scene's persistent objects: five levels' data (level 4 with its theme and ambience) and the audio controllers.
    const string Persistent = """
        { "objects": [ { "name": "Build", "components": [ { "type": "BuildParameters" } ] },
          { "id": "data", "name": "SceneTransferData", "tag": "SceneTransferData", "components": [ { "type": "PersistantDataSingleton" },
              { "type": "GameModeManager", "fields": { "modeSettings": [ {}, {}, {}, {}, {}, {} ] } },
              { "type": "PersistantLevelDataManager", "fields": { "chapterLevelCount": 16, "chapterCount": 1 } } ] },
          { "name": "Level00", "parent": "data", "components": [ { "type": "LevelData", "fields": { "levelID": "l0" } } ] },
          { "name": "Level01", "parent": "data", "components": [ { "type": "LevelData", "fields": { "levelID": "l1" } } ] },
          { "name": "Level02", "parent": "data", "components": [ { "type": "LevelData", "fields": { "levelID": "l2" } } ] },
          { "name": "Level03", "parent": "data", "components": [ { "type": "LevelData", "fields": { "levelID": "l3" } } ] },
          { "name": "Level04", "parent": "data", "components": [ { "type": "LevelData", "fields": { "levelID": "l4", "themeMusicLoop": { "ref": "jungle" }, "ambientSound": { "ref": "birds" } } } ] },
          { "id": "audio", "name": "Audio", "components": [ { "type": "AudioControllerSingleton" } ] },
          { "id": "music", "name": "Music", "parent": "audio", "components": [ { "type": "AudioSource" }, { "type": "MusicController", "fields": { "musicSource": { "ref": "music" },
              "oneShotSoundSource": { "ref": "oneShot" }, "defaultTrack": { "ref": "menu" }, "fadeInLength": 1, "fadeOutLength": 1, "startLevelFadeOutDelay": 2 } } ] },
          { "id": "oneShot", "name": "OneShot", "parent": "audio", "components": [ { "type": "AudioSource" } ] },
          { "id": "ambience", "name": "Ambience", "parent": "audio", "components": [ { "type": "AudioSource" }, { "type": "AmbientSoundController" } ] } ],
          "assets": [ { "id": "menu", "asset": "AudioClip", "name": "MenuTheme", "length": 60 }, { "id": "jungle", "asset": "AudioClip", "name": "JungleTheme", "length": 60 },
                      { "id": "birds", "asset": "AudioClip", "name": "Birds", "length": 20 } ] }
        """;

    /// <summary>
    /// Looks the object up by name with GameObject.Find, so the names Music, OneShot and Ambience
    /// must stay unique in the scene.
    /// </summary>
    static AudioSource Source(string name) { return GameObject.Find(name).GetComponent<AudioSource>(); }

    [Fact]
    public void ALevelFadesTheMenuMusicIntoItsTheme()
    {
        Spawn(Persistent);
        // Before any level is loaded, the music source holds the controller's defaultTrack, the
        // menu theme.
        Assert.Equal("MenuTheme", Source("Music").clip.name);
        LoadLevel(4);
        // 2.5 s lies between the startLevelFadeOutDelay of 2 and the end of the fade one
        // fadeOutLength later, at 3. The menu theme is therefore still playing at part volume.
        Engine.Seconds(2.5f);
        Assert.Equal("MenuTheme", Source("Music").clip.name);
        Assert.InRange(Source("Music").volume, 0.1f, 0.9f);

        // At 3.5 s the fade-out is over, and level 4's themeMusicLoop has replaced the menu theme,
        // looping at full volume.
        Engine.Seconds(1f);
        Assert.Equal("JungleTheme", Source("Music").clip.name);
        Assert.True(Source("Music").isPlaying && Source("Music").loop);
        Assert.Equal(1f, Source("Music").volume);
    }

    [Fact]
    public void AMusicCuePlaysItsIntroThenItsLoop()
    {
        Spawn(Persistent);
        // Level 4's own scene adds an InitialisationController and a BossZone. Its MusicCue pairs
        // a 5 s intro with a 30 s loop.
        LoadLevel(4, """
            { "objects": [ { "name": "Init", "components": [ { "type": "InitialisationController" } ] },
                           { "name": "BossZone", "components": [ { "type": "MusicCue", "fields": { "musicIntro": { "ref": "intro" }, "musicLoop": { "ref": "loop" } } } ] } ],
              "assets": [ { "id": "intro", "asset": "AudioClip", "name": "BossIntro", "length": 5 }, { "id": "loop", "asset": "AudioClip", "name": "BossLoop", "length": 30 } ] }
            """);
        // Four seconds is past the 3 s that the level's own theme change takes in the first test,
        // so the cue starts after it.
        Engine.Seconds(4f);
        Find<MusicCue>("BossZone").TriggerMusicCue();
        Assert.Equal("BossIntro", Source("Music").clip.name);
        // The intro is set to play once, without looping.
        Assert.False(Source("Music").loop);

        // Six seconds is longer than the intro's 5 s, so the loop has taken over and repeats.
        Engine.Seconds(6f);
        Assert.Equal("BossLoop", Source("Music").clip.name);
        Assert.True(Source("Music").isPlaying && Source("Music").loop);
    }

    [Fact]
    public void WithTheMusicOffTheLevelsAmbienceFadesIn()
    {
        Spawn(Persistent);
        // The music controller is switched off and the ambience controller on, so loading level 4
        // brings in its ambientSound instead of its theme.
        Find<MusicController>("Audio/Music").Activated = false;            // as AudioVolumeControl.MuteMusic(true) does
        Find<AmbientSoundController>("Audio/Ambience").Activated = true;
        LoadLevel(4);
        Engine.Seconds(0.5f);
        Assert.Equal("Birds", Source("Ambience").clip.name);
        // At 0.5 s the ambience is still fading in. By 1.5 s it is at full volume, while the music
        // source stays silent.
        Assert.InRange(Source("Ambience").volume, 0.1f, 0.9f);
        Engine.Seconds(1f);
        Assert.True(Source("Ambience").isPlaying);
        Assert.Equal(1f, Source("Ambience").volume);
        Assert.False(Source("Music").isPlaying);
    }
}
