using UnityEngine;

[ExecuteInEditMode]
public class SetPieceTrigger : MonoBehaviour
{
    public GameObject[] setPieces;
    public bool activeInEditMode;
	public bool disableOnTrigger = true;
	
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
	
				setPiece.SetActiveRecursivelyNoAlloc( true );
		
	            setPiece.SendMessage("Start", SendMessageOptions.DontRequireReceiver);
	        }
	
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
