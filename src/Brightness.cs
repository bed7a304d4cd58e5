/// <summary>
/// Brightness.
/// </summary>
public enum Brightness
{
    /// <summary>
    /// Fog is 0, so unassigned Brightness fields default to Fog.
    /// </summary>
    Fog,
    None
}
