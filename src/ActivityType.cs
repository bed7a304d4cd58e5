/// <summary>
/// Activity type.
/// </summary>
public enum ActivityType
{
	/// <summary>
	/// None is 0, the default for unassigned ActivityType fields.
	/// </summary>
	None,
	Daily,
	Wensday,	
	Saturday,
	Sunday
}
