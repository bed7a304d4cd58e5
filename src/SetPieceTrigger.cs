/*
 * Keeps set-piece objects hidden until something enters this trigger or Trigger is called, then
 * activates them. Because it runs in edit mode, Update shows or hides them in the editor according
 * to activeInEditMode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SetPieceTrigger : MonoBehaviour
{
    public GameObject[] setPieces;
    public bool activeInEditMode;
	public bool disableOnTrigger = true;
	private bool triggered;
	
    void Awake()
    {
        // Ensure the setpieces cannot start active!
        for(int i = 0; i < setPieces.Length; i++)
        {
            setPieces[i].SetActive(false);
        }
    }
	
	public void Trigger()
	{
		if( enabled )
		{		
	        for (int i = 0; i < setPieces.Length; i++)
	        {
				GameObject setPiece = setPieces[ i ];
	
				bool wasActive = setPiece.activeInHierarchy;
	
				setPiece.SetActiveRecursivelyNoAlloc( true );
		
				// Activating an object only runs Start the first time. So Start is sent again when
				// a piece was already active or on a later trigger.
				if( wasActive || triggered )
	            	setPiece.SendMessage("Start", SendMessageOptions.DontRequireReceiver);
	        }
	
			triggered = true;
        	// The enabled check above relies on this: trigger callbacks can still reach a disabled
        	// component, and the check stops them from acting.
        	enabled = !disableOnTrigger;
		}
	}

    void OnTriggerEnter()
    {	
		Trigger();
    }

    void Update()
    {
        if (Application.isEditor && !Application.isPlaying)
        {
            for (int i = 0; i < setPieces.Length; i++)
            {
                setPieces[i].SetActive( activeInEditMode );
            }
        }
    }
}
