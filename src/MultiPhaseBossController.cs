using UnityEngine;

public class MultiPhaseBossController : MonoBehaviour {
  public BossPhase[] phases;

  // the node that stores the animation
  public Animation animationNode;

  // the main animation that spawns and moves the boss
  public AnimationClip mainAnimation;

  // the animation that may loop
  public AnimationClip endLoopingAnimation;

  // the current phase the boss is in
  private int currentPhase;

  public void Awake() {
    for (int i = 0; i < phases.Length; i++) {
      phases[i].Initialise(gameObject);
    }

    if (animationNode == null) {
      animationNode = animation;
    }

    if (mainAnimation != null && animationNode[mainAnimation.name] == null) {
      animationNode.AddClip(mainAnimation, mainAnimation.name);
    }

    if (endLoopingAnimation != null && animationNode[endLoopingAnimation.name] == null) {
      animationNode.AddClip(endLoopingAnimation, endLoopingAnimation.name);
    }

    gameObject.SetActive(false);
  }

  /// <summary>
  /// Starts the spawn.
  /// </summary>
  public void StartSpawn() {
    gameObject.SetActive(true);
    Invoke("Spawn", 0);
  }

  /// <summary>
  /// Spawn with correct settings.
  /// </summary>
  public void Spawn() {
    animationNode.Play(mainAnimation.name);
  }

  /// <summary>
  /// Disable this instance.
  /// </summary>
  public void Disable() {
    transform.parent.gameObject.SetActive(false);
  }

  /// <summary>
  /// Ends the phase.
  /// </summary>
  public void EndPhase() {
    CancelInvoke();

    phases[currentPhase].EndPhase();
  }

  /// <summary>
  /// Starts the phase.
  /// </summary>
  /// <param name="newPhase">New phase.</param>
  public void StartPhase(int newPhase) {
    CancelInvoke();
    if (newPhase >= phases.Length) {
      return;
    }

    if (phases[currentPhase].IsPhaseActive()) {
      phases[currentPhase].EndPhase();
    }

    currentPhase = newPhase;
    if (phases[newPhase].StartPhase() && animationNode[mainAnimation.name].enabled) {
      // pause the animation
      animationNode[mainAnimation.name].speed = 0;
    } else {
      // otherwise play the end animation
      Invoke("PlayEndLoop", ((1 - animationNode[mainAnimation.name].normalizedTime) * mainAnimation.length));
    }
  }

  /// <summary>
  /// Plays the end loop.
  /// </summary>
  public void PlayEndLoop() {
    if (endLoopingAnimation != null) {
      animationNode.CrossFade(endLoopingAnimation.name, 0.5F);
    }
  }

  /// <summary>
  /// Raises the kill event.
  /// </summary>
  /// <param name="gameOver">If set to <c>true</c> game over.</param>
  public void OnKill(bool gameOver) {
    if (phases[currentPhase].ReportDead() && animationNode[mainAnimation.name].enabled) {
      CancelInvoke();
      animationNode[mainAnimation.name].speed = 1;

      // find the time until the animation ends
      Invoke("PlayEndLoop", ((1 - animationNode[mainAnimation.name].normalizedTime) * mainAnimation.length));
    }
  }

}
