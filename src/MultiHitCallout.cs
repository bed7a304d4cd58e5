using UnityEngine;
using System;

/// <summary>
/// Pops up details of the number of hits a player takes getting the kill
/// </summary>
public class MultiHitCallout : MonoBehaviour {
  [Serializable]
  public class MultiHitAwardMessage {
    public GameObject awardMessage;
    public int hitThreshold = 1;
  }

  public Transform spawnLocation;

  public Vector3 awardMessageOffset = new Vector3(0, 2, 0);

  public MultiHitAwardMessage[] awardMessages;

  public int startCountingFrame;
  public bool startCounting;

  private int hits;

  private MultiHitAwardMessage lastHitMessage;

  /// <summary>
  /// Start this instance.
  /// </summary>
  private void Start() {
    hits = 0;
    if (spawnLocation == null) {
      spawnLocation = transform;
    }
  }

  /// <summary>
  /// Raises the kill event.
  /// </summary>
  /// <param name="gameOver">If set to <c>true</c> game over.</param>
  private void OnKill(bool gameOver) {
    startCounting = true;
    startCountingFrame = Time.frameCount + 1;
  }

  /// <summary>
  /// Raises the damaged event.
  /// </summary>
  /// <param name="parameters">Parameters.</param>
  private void OnDamaged(Health.OnDamagedParameters parameters) {
    if (startCounting && startCountingFrame <= Time.frameCount && enabled) {
      if (parameters.damage > 0) {
        hits++;
      }
      // find a message that reaches the threshold required (hit threshold is smaller or equal to total number of hits)
      MultiHitAwardMessage message = Array.Find<MultiHitAwardMessage>(awardMessages, candidate => candidate.hitThreshold <= hits);

      if (message != null) {
        // make sure the hit message is what we need to show, or we haven't got a message before
        if (lastHitMessage == null || lastHitMessage.hitThreshold < message.hitThreshold) {
          lastHitMessage = message;

          // create the award message
          if (message.awardMessage != null) {
            ObjectPoolManager.InstantiatePooled(message.awardMessage, spawnLocation.position + awardMessageOffset,
              Quaternion.identity);
          }
        }
      }
    }
  }
}
