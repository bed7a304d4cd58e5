/// <summary>
/// Mission location.
/// </summary>
public enum MissionLocation 
	{
		/// <summary>
		/// None is 0, the default before a location is assigned.
		/// </summary>
		None,
		Tropics,
	Metropolis,
		Desert
	}
