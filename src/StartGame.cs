/*
 * Builds the start screen's hero and chopper from prefabs over several frames, then enables hero
 * movement. OnStartGame later plays the start animation and the music.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class StartGame : MonoBehaviour {
    public GameObject heroPrefab;
    public GameObject startScreenChopperPrefab;
    public AnimationClip startGameAnimamtion;
    public PlayerMovement heroMovement;
    public AudioSource musicSource;

    GameObject HeroObj;
    GameObject chopper;

    void Start()
    {
        StartCoroutine(LateLoad());
    }

    void OnStartGame()
    {
        // Message handler: cross-fades this object's Animation to the start clip, then starts the
        // hero's movement and the music.
        animation.CrossFade(startGameAnimamtion.name);
        heroMovement.enabled = true;
        heroMovement.Start();
        musicSource.Play();
    }

    IEnumerator LateLoad()
    {
        if (heroPrefab != null)
        {
            // When a hero prefab is set, its PlayerMovement replaces the inspector value of
            // heroMovement once the hero is parented.
            HeroObj = UnityEngine.Object.Instantiate(heroPrefab) as GameObject;
            yield return null;
            HeroObj.transform.parent = gameObject.transform;
            heroMovement = HeroObj.GetComponent<PlayerMovement>();
        }

        if (startScreenChopperPrefab != null)
        {
            chopper = UnityEngine.Object.Instantiate(startScreenChopperPrefab) as GameObject;
            yield return null;
            chopper.transform.parent = gameObject.transform;
            yield return null;

            // Movement is switched on here only when a chopper prefab exists, 0.1 s after the
            // chopper is parented.
            Invoke("DoLogic", 0.1f);
        }
    }

    void DoLogic()
    {
        heroMovement.enabled = true;
        heroMovement.Start();
    }
    
}
