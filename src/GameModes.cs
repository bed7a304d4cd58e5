/// <summary>
/// Game modes.
/// </summary>
public enum GameModes 
	{
		/// <summary>
		/// None is 0, the value a GameModes field holds until assigned.
		/// </summary>
		None,
		Story,
		Arcade,
		Precision,
		Survival,
		Timebomb
	}
