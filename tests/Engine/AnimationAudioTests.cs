using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class AnimationAudioTests : TestWorld
{
    class Listener : MonoBehaviour
    {
        public readonly List<string> heard = new List<string>();
        void PrepareShot(int index) { heard.Add("PrepareShot " + index + " at " + Time.time.ToString("0.0")); }
        void OnBecameVisible() { heard.Add("visible"); }
        void OnBecameInvisible() { heard.Add("invisible"); }
    }

    static AnimationClip Clip(string name, float length, WrapMode wrap, params AnimationEvent[] events)
    {
        return new AnimationClip { name = name, length = length, wrapMode = wrap, events = events };
    }

    [Fact]
    public void AClipEventCallsItsFunctionAtItsTime()
    {
        Listener l = Make<Listener>();
        l.gameObject.SetActive(false);
        Animation anim = l.gameObject.AddComponent<Animation>();
        anim.clip = Clip("shoot", 1f, WrapMode.Once, new AnimationEvent { time = 0.5f, functionName = "PrepareShot", intParameter = 2 });
        l.gameObject.SetActive(true);        // plays its clip automatically
        Engine.Seconds(0.45f);
        Assert.Empty(l.heard);
        Assert.True(anim.IsPlaying("shoot"));
        Engine.Seconds(0.1f);
        Assert.Equal(new[] { "PrepareShot 2 at 0.5" }, l.heard);
        Engine.Seconds(0.5f);
        Assert.False(anim.isPlaying);        // a Once clip ends at its length
        Assert.Single(l.heard);
    }

    [Fact]
    public void AQueuedClipStartsWhenTheCurrentOneEnds()
    {
        Animation anim = Make<Animation>();
        anim.AddClip(Clip("fire", 0.5f, WrapMode.Once), "fire");
        anim.AddClip(Clip("idle", 1f, WrapMode.Loop), "idle");
        anim.Play("fire");
        anim.PlayQueued("idle");
        Engine.Seconds(0.45f);
        Assert.False(anim.IsPlaying("idle"));
        Engine.Seconds(0.1f);
        Assert.True(anim.IsPlaying("idle"));
        Assert.False(anim.IsPlaying("fire"));
    }

    [Fact]
    public void ASoundPlaysForItsClipsLengthOverItsPitch()
    {
        AudioSource source = Make<AudioSource>();
        source.clip = new AudioClip { length = 1f };
        source.pitch = 2f;
        source.Play();
        Engine.Seconds(0.45f);
        Assert.True(source.isPlaying);
        Engine.Seconds(0.1f);
        Assert.False(source.isPlaying);
    }

    [Fact]
    public void ARendererMovingInFrontOfTheCameraBecomesVisible()
    {
        new GameObject("camera").AddComponent<Camera>();
        Listener l = Make<Listener>();
        l.gameObject.AddComponent<MeshRenderer>();
        l.transform.position = new Vector3(0f, 0f, -5f);
        Engine.Frame();
        Assert.False(l.renderer.isVisible);
        l.transform.position = new Vector3(0f, 0f, 5f);
        Engine.Frame();
        Assert.True(l.renderer.isVisible);
        Assert.Equal(new[] { "visible" }, l.heard);
    }
}
