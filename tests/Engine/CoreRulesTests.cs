using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CoreRulesTests : TestWorld
{
    public static readonly List<string> calls = new List<string>();

    class Recorder : MonoBehaviour
    {
        void Awake() { calls.Add("Awake"); }
        void OnEnable() { calls.Add("OnEnable"); }
        void Start() { calls.Add("Start"); }
        void FixedUpdate() { if (!calls.Contains("FixedUpdate")) calls.Add("FixedUpdate"); }
        void Update() { if (!calls.Contains("Update")) calls.Add("Update"); }
        void LateUpdate() { if (!calls.Contains("LateUpdate")) calls.Add("LateUpdate"); }
        void OnDisable() { calls.Add("OnDisable"); }
        void OnDestroy() { calls.Add("OnDestroy"); }
    }

    class Timed : MonoBehaviour
    {
        public float resumedAt = -1f, invokedAt = -1f;
        public int received;
        IEnumerator Wait() { yield return new WaitForSeconds(1f); resumedAt = Time.time; }
        void Ping() { invokedAt = Time.time; }
        void Hit(int amount) { received += amount; }
        void Hit(string text) { received += text.Length * 10; }
        public IEnumerator Outer() { yield return StartCoroutine(Wait()); received = 100; }
    }

    public CoreRulesTests() { calls.Clear(); }

    [Fact]
    public void MessagesArriveInUnitysOrderAndDestroyIsDeferred()
    {
        Recorder r = Make<Recorder>();
        Assert.Equal(new[] { "Awake", "OnEnable" }, calls);
        Engine.Frames(2);
        Assert.Equal(new[] { "Awake", "OnEnable", "Start", "FixedUpdate", "Update", "LateUpdate" }, calls);
        Object.Destroy(r.gameObject);
        Assert.True(r);                       // still there until the end of the frame
        Engine.Frame();
        Assert.False(r);
        Assert.True(r == null);               // Unity's fake null
        Assert.Equal("OnDestroy", calls[calls.Count - 1]);
        Assert.Equal("OnDisable", calls[calls.Count - 2]);
    }

    [Fact]
    public void DeactivatingSendsOnDisableAndStopsCoroutines()
    {
        Timed t = Make<Timed>();
        t.StartCoroutine(t.Outer());
        t.gameObject.SetActive(false);
        Engine.Seconds(2f);
        t.gameObject.SetActive(true);
        Assert.Equal(-1f, t.resumedAt);
    }

    [Fact]
    public void CoroutinesAndInvokesFollowScaledTime()
    {
        Timed t = Make<Timed>();
        t.StartCoroutine(t.Outer());
        t.Invoke("Ping", 0.5f);
        Time.timeScale = 0f;
        Engine.Frames(100);
        Assert.Equal(-1f, t.resumedAt);
        Assert.Equal(-1f, t.invokedAt);
        Time.timeScale = 1f;
        Engine.Seconds(1.1f);
        Assert.InRange(t.invokedAt, 0.5f, 0.6f);
        Assert.InRange(t.resumedAt, 1f, 1.1f);
        Assert.Equal(100, t.received);       // the outer coroutine resumed after the nested one
    }

    [Fact]
    public void SendMessageHonoursItsOptions()
    {
        Timed t = Make<Timed>();
        t.SendMessage("Hit", 3);
        t.SendMessage("Hit", "ab");          // the overload that takes the argument's type
        t.gameObject.SendMessage("Nobody", SendMessageOptions.DontRequireReceiver);
        Assert.Empty(Engine.Errors);
        t.SendMessage("Nobody");
        Assert.Single(Engine.Errors);
        Assert.Equal(23, t.received);
    }

    [Fact]
    public void PlayerPrefsSurviveARestartOnlyOnceSaved()
    {
        PlayerPrefs.SetInt("kept", 7);
        PlayerPrefs.Save();
        PlayerPrefs.SetString("lost", "x");
        Engine.Reset();
        Assert.Equal(7, PlayerPrefs.GetInt("kept"));
        Assert.False(PlayerPrefs.HasKey("lost"));
    }
}
