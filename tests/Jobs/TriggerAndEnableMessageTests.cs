/*
 * Checks two engine behaviours through scene JSON. First, a rigidbody moving into a trigger box
 * fires the box's spawn and sound components. Second, activating or deactivating an object makes
 * its AutomaticInvoke call the invokers it refers to, and those invokers reach
 * EnableCounterProbe's methods by name.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Counts calls to Enabled and Disabled. Both methods are private and are reached only by name,
/// through the methodNameSimple of each invoker listener.
/// </summary>
public class EnableCounterProbe : MonoBehaviour { public int enabledCount, disabledCount; void Enabled() { enabledCount++; } void Disabled() { disabledCount++; } }

/// <summary>Engine messages the game once wrote under other names (OnTiggerEnter, OnEnabled/OnDisabled).</summary>
public class TriggerAndEnableMessageTests : GameplayJobsWorld
{
    // A ball rolls through a trigger box that spawns a crate and plays an impact sound.
    const string Gate = """
        { "objects": [ { "name": "ObjectPoolManager", "components": [ { "type": "ObjectPoolManager" } ] },
                       { "id": "gate", "name": "Gate", "components": [ { "type": "BoxCollider", "fields": { "isTrigger": true } }, { "type": "AudioSource" },
                           { "type": "SpawnObject", "fields": { "spawnOn": "Trigger", "spawnObject": { "ref": "crate" } } },
                           { "type": "ImpactSound", "fields": { "impactSound": { "ref": "clang" } } } ] },
                       { "name": "Ball", "position": [-3, 0, 0], "components": [ { "type": "SphereCollider" }, { "type": "Rigidbody", "fields": { "useGravity": false, "velocity": [6, 0, 0] } } ] } ],
          "prefabs": [ { "id": "crate", "name": "Crate" } ],
          "assets": [ { "id": "clang", "asset": "AudioClip", "name": "Clang", "length": 2 } ] }
        """;

    [Fact]
    public void ABodyEnteringATriggerSpawnsItsObjectAndPlaysItsImpactSound()
    {
        Spawn(Gate);
        // Moving at 6 units a second from x = -3, the ball is at x = -1.8 after 0.2 s. It has not
        // yet touched the gate at the origin, so nothing has spawned or played.
        Engine.Seconds(0.2f);
        Assert.Null(GameObject.Find("Crate(Clone)"));
        Assert.False(Find<AudioSource>("Gate").isPlaying);
        // By 0.5 s in total the ball has reached x = 0, the centre of the gate.
        Engine.Seconds(0.3f);
        // The spawned copy of the Crate prefab carries the usual (Clone) suffix on its name.
        Assert.NotNull(GameObject.Find("Crate(Clone)"));
        Assert.True(Find<AudioSource>("Gate").isPlaying);
    }

    [Fact]
    public void EnablingAndDisablingFireTheirInvokers()
    {
        // Panel is the fourth root and is declared inactive. Spawn therefore does not activate it,
        // and neither invoker has fired when the counts are first read.
        GameObject panel = Spawn("""
            { "objects": [ { "id": "counter", "name": "Counter", "components": [ { "type": "EnableCounterProbe" } ] },
                           { "id": "on", "name": "OnEnabled", "components": [ { "type": "InvokerComponent", "fields": { "invoker": { "name": "on",
                               "listeners": [ { "listener": { "ref": "counter" }, "subListenerTypeName": "EnableCounterProbe", "methodNameSimple": "Enabled" } ] } } } ] },
                           { "id": "off", "name": "OnDisabled", "components": [ { "type": "InvokerComponent", "fields": { "invoker": { "name": "off",
                               "listeners": [ { "listener": { "ref": "counter" }, "subListenerTypeName": "EnableCounterProbe", "methodNameSimple": "Disabled" } ] } } } ] },
                           { "name": "Panel", "active": false, "components": [ { "type": "AutomaticInvoke", "fields": { "onEnabled": { "ref": "on" }, "onDisabled": { "ref": "off" } } } ] } ] }
            """)[3];
        EnableCounterProbe counter = Find<EnableCounterProbe>("Counter");
        Assert.Equal(0, counter.enabledCount);
        // Turning the panel on runs its onEnabled invoker, which calls Enabled on the counter
        // once; turning it off does the same for Disabled.
        panel.SetActive(true);
        Assert.Equal(1, counter.enabledCount);
        panel.SetActive(false);
        Assert.Equal(1, counter.disabledCount);
    }
}
