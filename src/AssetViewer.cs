/*
 * Shows one child of this object at a time and steps through the children with the left and right
 * arrow keys or a three-finger sideways swipe. Start picks the first child to show and hides the
 * others. NextAsset and PreviousAsset hide the shown child and show its neighbour, wrapping at
 * either end. currentIndex is the shared cursor, and newTouch stops one swipe from stepping more
 * than once.
 */
using UnityEngine;

public class AssetViewer : MonoBehaviour
{
	public GameObject defaultAsset;
	int currentIndex;
	bool newTouch = true;

	// Use this for initialization
	void Start()
	{
		// checkEnabled stays true only until a child is chosen. With a defaultAsset set it starts
		// false, so the loop hides every child and defaultAsset is shown after the loop.
		bool checkEnabled = true;
		if (defaultAsset != null)
			checkEnabled = false;

		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			// The first child active in the hierarchy stays visible and becomes currentIndex, and
			// every other child is hidden. For example, children A(off), B(on), C(on) leave only B
			// shown, with currentIndex 1.
			if (checkEnabled && child.gameObject.activeInHierarchy)
			{
				checkEnabled = false;
				currentIndex = i;
			}
			else
				child.gameObject.SetActive(false);
		}
		// When no child was active, the first child is shown and currentIndex keeps its default of
		// 0.
		if (checkEnabled && transform.childCount > 0)
			transform.GetChild(0).gameObject.SetActive(true);

		if (defaultAsset != null)
		{
			defaultAsset.SetActive(true);
			int index = 0;
			for (int i = 0; i < transform.childCount; i++)
			{
				Transform child = transform.GetChild(i);
				if (child.gameObject == defaultAsset)
				{
					currentIndex = index;
					break;
				}
				index++;
			}
		}
	}

	void NextAsset()
	{
		if (transform.childCount > currentIndex)
			transform.GetChild(currentIndex).gameObject.SetActive(false);
		// With 3 children, index 2 steps to 3 and wraps to 0.
		currentIndex++;
		if (currentIndex >= transform.childCount)
			currentIndex = 0;
		if (transform.childCount > currentIndex)
			transform.GetChild(currentIndex).gameObject.SetActive(true);
	}

	void PreviousAsset()
	{
		if (transform.childCount > currentIndex)
			transform.GetChild(currentIndex).gameObject.SetActive(false);
		currentIndex--;
		// With 3 children, index 0 steps to -1 and wraps to 2. With no children it becomes -1, and
		// the check below skips showing anything.
		if (currentIndex < 0)
			currentIndex = transform.childCount - 1;
		if (transform.childCount > currentIndex)
			transform.GetChild(currentIndex).gameObject.SetActive(true);
	}

	// Update is called once per frame
	void Update()
	{
        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            PreviousAsset();
        }
        else if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            NextAsset();
        }

		  // A swipe counts only when exactly three touches are all Moved and each delta has a dot
		  // product of at least 0.3 with the first touch's delta. Slow fingers, or fingers moving
		  // the other way, cancel it.
		  if (Input.touches.Length == 3 && newTouch)
		  {
			  var direction = Input.touches[0].deltaPosition;
			  bool allSwiping = true;
			  foreach (var touch in Input.touches)
			  {
				  if (touch.phase != TouchPhase.Moved)
					  allSwiping = false;
				  else if (Vector3.Dot(direction, touch.deltaPosition) < 0.3f)
					  allSwiping = false;
			  }
			  if (allSwiping)
			  {
				  newTouch = false;
				  bool positiveX = Vector3.Dot(direction, Vector3.right) > 0;
				  if (positiveX)
				  {
					  NextAsset();
				  }
				  else
				  {
					  PreviousAsset();
				  }
			  }
		  }
		  // newTouch is re-armed only when every finger has lifted.
		  if (Input.touches.Length == 0)
		  {
			  newTouch = true;
		  }
	  }
  }
