/*
 * The tutorial guide's state across a level: how many covers the hero has reached, and the guide
 * step reached so far (-1 before any step).
 */
public class GuideFirstController
{
	public static int CoverTimes = 0;
	public static int GuideFirst = -1;
}
