/// <summary>
/// Aspect ratio of the screen.
/// </summary>
public enum AspectRatio
{
	Aspect4by3,
	Aspect5by4,
	Aspect16by10,
	Aspect16by9,
	AspectOthers
}
