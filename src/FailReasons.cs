/// <summary>
/// Fail reasons.
/// </summary>
public enum FailReasons 
    {
        /// <summary>
        /// Max is 2, the count of the members before it.
        /// </summary>
        Normal, KilledHostage, Max
	}
