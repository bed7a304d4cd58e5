using UnityEngine;

public class PersistantGameCenterListener : MonoBehaviour 
{
	void Awake() 
	{
	
	}

	// Authenticate User.  Must be done before accessing leaderboards, achievements, or overlays
	// LinQ lazy style, these alias may not be needed!
	void OnPlayerAuthenticated()
	{
	}
	
	void OnPlayerAuthentionFailed(string error)
	{
	}

	void OnPlayerLoggedOut()
	{
	}
	
	//////////////////////////////////////////////////////////////////////////////////////////////
	// LeaderboardManager

	void OnEnable()
	{
	}
	
	void SetAutherisedPlayer(string newPlayerIdentifier)
	{
	}
	
	void OnDisable()
	{
	}
	
	void Start () 
	{
	}
}
