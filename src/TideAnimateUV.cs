/*
 * Moves the water surface texture back and forth by animating its horizontal texture scale between
 * 5 and 3, taking 4 seconds each way, while the vertical scale stays at 3.
 */
using UnityEngine;

public class TideAnimateUV : MonoBehaviour {

	private float minUVScaleX = 3;
	private float maxUVScaleX = 5;
	private float lerpTime = 4;
	
	private Renderer waterTopRenderer;
	private float currentUVscale;
	private float currentLerpTime;
	private bool isScalingUp;
	
	void Start () {
		// The renderer is the third child of the first child of the first child.
		waterTopRenderer = gameObject.transform.GetChild(0).gameObject.transform.GetChild(0).gameObject.transform.GetChild(2).GetComponent<Renderer>();
		currentUVscale = maxUVScaleX;
		waterTopRenderer.material.SetTextureScale("_MainTex", new Vector2(currentUVscale, 3));
		isScalingUp = true;
	}
	
	void Update () {

		currentLerpTime += Time.deltaTime;
		//gets me a smoother looking Lerp that starts out slower
		float t = currentLerpTime / lerpTime;
		// This is smootherstep (6t^5 - 15t^4 + 10t^3): t = 0.25 gives about 0.104, and t = 0.5
		// gives 0.5.
		t = t * t * t * (t * (6f * t - 15f) + 10f);	
		
		if(isScalingUp)
		{
			// Mathf.Lerp clamps t, so the small overshoot past lerpTime still gives exactly 3.
			currentUVscale = Mathf.Lerp(maxUVScaleX, minUVScaleX, t);
			
			if (currentLerpTime > lerpTime)
			{
				currentLerpTime = 0.0f;	
				isScalingUp = false;
			}
		}
		
		// On the frame the direction flips, the time is 0 and this branch is skipped.
		if (!isScalingUp && currentLerpTime != 0.0f)
		{
			currentUVscale = Mathf.Lerp(minUVScaleX, maxUVScaleX, t);
			
			if (currentLerpTime > lerpTime)
			{
				currentLerpTime = 0.0f;	
				isScalingUp = true;
			}		
		}
		
		waterTopRenderer.material.SetTextureScale("_MainTex", new Vector2(currentUVscale, 3));
	}
}
