/*
 * Draws the predicted path of a ballistic shell with a LineRenderer, lengthening the drawn path
 * over animateLineOnDuration. Once the shell instance is gone it fades the line out and returns
 * the object to the pool. Because Start already draws, SetShellParameters must be called before
 * Start runs.
 */
using UnityEngine;

public class TrajectoryLine : MonoBehaviour 
{
	private BallisticShellParameters shellParameters;

	private LineRenderer lineRenderer;
	
	private Vector3[] points;
	
	public Color c1 = Color.yellow;
	public Color c2 = Color.red;
	public float lineWidth = 0.5f;
	public int lengthOfLineRenderer = 20;

	private bool fading = false;
	private float fadeTime = 0;
	
	private float animateOnTime = 0;
	public float animateLineOnDuration = 0.3f;
	public float fadeLineOffDuration = 0.5f;
		
	void OnDisable()
	{
		// Fade state is cleared whenever the object is disabled.
		StopFade();
	}
	
	void Awake () 
	{
		// The array is sized once, so changing lengthOfLineRenderer later has no effect.
		points = new Vector3[lengthOfLineRenderer];
		lineRenderer = gameObject.GetComponent<LineRenderer>();
		lineRenderer.SetColors(c1, c2);
		lineRenderer.SetWidth(lineWidth, lineWidth);
		lineRenderer.SetVertexCount(lengthOfLineRenderer);
		lineRenderer.useWorldSpace = true;
	}
	
	void Start()
	{
		animateOnTime = 0;
		fading = false;
		fadeTime = 0;
		for(int i = 0; i < points.Length; ++i)
		{
			points[i] = Vector3.zero;
		}
		lineRenderer.SetColors(c1, c2);
		DrawTrajectory();
	}
	
	public void SetShellParameters(BallisticShellParameters newShellParameters)
	{
		shellParameters = newShellParameters;
	}
		
	public void StartFade()
	{
		fading = true;
	}
	
	public void StopFade()
	{
		fading = false;
		fadeTime = 0;
	}
	
	private void DrawTrajectory()
	{
		if (shellParameters.ShellInstance != null)
		{
			animateOnTime += Time.deltaTime;
			// For example, 0.15 s into a 0.3 s animation draws half of the flight time.
			float lengthFactor = animateOnTime / animateLineOnDuration;
			lengthFactor = Mathf.Clamp(lengthFactor, 0, 1);
			TrajectoryCalculator.GetPointsOnTrajectory(shellParameters.launchVelocity, 
				shellParameters.flightTime * lengthFactor, 
				ref points);
				
			int index = 0;
			for(int i = 0; i < points.Length; ++i)
			{
				// Points are relative to this object, so the line follows its current position.
				lineRenderer.SetPosition(index, points[i] + transform.position);
				index++;
			}
		}
		else if (!fading)
		{
			StartFade();
		}
		
		if (fading)
		{
			fadeTime += Time.deltaTime;
			// The object is returned to the pool once the fade completes, and the colours are
			// still set on that frame.
			if (fadeTime >= fadeLineOffDuration)
			{
				ObjectPoolManager.DestroyPooled(gameObject);
			}
			// This is a sine ease-out, so halfway through the fade about 71% of the alpha is
			// removed.
			float animParameter = Mathf.Sin(fadeTime / fadeLineOffDuration * Mathf.PI / 2.0f);
			Color c1Temp = c1;
			c1Temp.a = Mathf.Lerp(c1Temp.a, 0, animParameter);
			Color c2Temp = c2;
			c2Temp.a = Mathf.Lerp(c2Temp.a, 0, animParameter);
			
			lineRenderer.SetColors(c1Temp, c2Temp);
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		DrawTrajectory();
	}
}
