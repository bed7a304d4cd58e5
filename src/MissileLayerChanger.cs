using UnityEngine;

public class MissileLayerChanger : MonoBehaviour {
  public float changeAfterTime = 0.3f;
  public LayerMask changeToLayer;
  public GameObject layerChangeObject;

  private int defaultLayer;

  private int changeToLayerIndex;

  /// <summary>
  /// Awake this instance.
  /// </summary>
  private void Awake() {
    changeToLayerIndex = LayerMaskUtility.MaskToIndcies(changeToLayer)[0];
    defaultLayer = gameObject.layer;

    if (layerChangeObject == null) {
      layerChangeObject = gameObject;
    }
  }

  private void Start() {
    // invoke the layer change; we want change the layer a little bit after it's been fired
    // (don't want to change the layer in weapons)
    Invoke("ChangeLayer", changeAfterTime);

    // reset the layer to the default; we also want to make sure it's been cleared
    // when the gameObject is retrieved through the object pool
    layerChangeObject.layer = defaultLayer;
  }

  /// <summary>
  /// Changes the layer.
  /// </summary>
  private void ChangeLayer() {
    layerChangeObject.layer = changeToLayerIndex;
  }

  /// <summary>
  /// Raises the disable event.
  /// </summary>
  private void OnDisable() {
    if (layerChangeObject != null) {
      layerChangeObject.layer = defaultLayer;
    }
  }
}
