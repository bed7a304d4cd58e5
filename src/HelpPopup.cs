/*
 * Shows a sliding help popup that is dismissed by a button, any input or a timer. When spawnDelay
 * is set, Start hides it on the Disabled layer; SpawnSlideOnPopup then slides it on, restores its
 * layers and schedules EnableButton and an optional Dismiss. Either dismissal path ends in KillMe,
 * which deactivates and unparents it.
 */
using UnityEngine;

//! @cond
public class HelpPopup : MonoBehaviour
{
	public SlideOnOff slideOnOff;
	public UIButton button = null;
	public float additionalReadTime = 1f;
	public float spawnDelay = 0f;
	public float autoDismissTime = 2;
	public bool autoDismiss = false;

	private bool dismissable = false;
	private bool dismiss = false;
	private int layer = 0;
	private int disabledLayer = 0;

	public LayerMask collisionLayer;
	public Collider[] colliders;
	private int collisionLayerIndex = 0;

	public void Awake()
	{
		layer = gameObject.layer;
		disabledLayer = LayerMask.NameToLayer("Disabled");
		// Only the first layer set in collisionLayer is used; child colliders are moved onto it
		// when the popup becomes active.
		collisionLayerIndex = LayerMaskUtility.MaskToIndcies(collisionLayer)[0];

		colliders = GetComponentsInChildren<Collider>();
	}

	public void Start()
	{
		if (button != null)
		{
			button.enabled = false;
		}
		slideOnOff.ResetAtStartOfOn();

		if (spawnDelay > 0.001f)
		{
			gameObject.SetLayerRecursively(disabledLayer);
			Invoke("SpawnSlideOnPopup", spawnDelay);
		}
		else
		{
			SetActiveLayer();
			SpawnSlideOnPopup();
		}
	}

	private void SetActiveLayer()
	{
		gameObject.SetLayerRecursively(layer);
		if (colliders != null)
		{
			for (int i = 0; i < colliders.Length; i++)
			{
				colliders[i].gameObject.layer = collisionLayerIndex;
			}
		}
	}

	public void SpawnSlideOnPopup()
	{
		float duration = slideOnOff.SlideOn();
		// The popup becomes dismissable only after the slide plus additionalReadTime. With
		// autoDismiss, a 0.5 second slide, 1 second of read time and a 2 second dismiss time make
		// it slide off 3.5 seconds after it starts sliding on.
		Invoke("EnableButton", duration + additionalReadTime);
		if (autoDismiss)
		{
			Invoke("Dismiss", duration + additionalReadTime + autoDismissTime);
		}

		if (spawnDelay > 0.001f)
		{
			SetActiveLayer();
		}
	}

	public void OnLevelWasLoaded(int levelIndex)
	{
		DismissImediatly();
	}

	private void EnableButton()
	{
		dismissable = true;
		if (button != null)
		{
			button.enabled = true;
		}
	}

	public void DismissImediatly()
	{
		CancelInvoke("Dismiss");
		gameObject.SetLayerRecursively(disabledLayer);
		slideOnOff.ResetAtEndOfOff();
		if (button != null)
		{
			button.enabled = false;
		}
		Invoke("KillMe", 0.1f);
		dismissable = false;
	}

	public void Dismiss()
	{
		CancelInvoke("Dismiss");
		float duration = slideOnOff.SlideOff();
		if (button != null)
		{
			button.enabled = false;
		}
		Invoke("KillMe", duration);
		dismissable = false;
	}

	public void KillMe()
	{
		gameObject.SetActive(false);
		transform.parent = null;
	}

	public void Update()
	{
		//old fashioned way
		if (button == null)
		{
			// With no button, any input latches dismiss, so a tap made too early is remembered and
			// dismisses the popup on the first frame after EnableButton.
			if (InputManager.inputData.Count > 0 || dismiss)
			{
				dismiss = true;
				if (dismissable)
				{
					Dismiss();
				}
			}
		}
	}

	public void OnEndOfLevelAutoPool()
	{
		CancelInvoke();
		ObjectPoolManager.DestroyPooled(gameObject);
	}
}
//! @endcond
