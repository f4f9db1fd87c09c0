using UnityEngine;
using UnityEngine.UI;
using Assets.LanraRa.UtilitesEngine;

public class HUDFPS: MonoBehaviour {
	public  float updateInterval = 0.5f;

	private float						accum = 0f; // FPS accumulated over the interval
	private int							frames = 0; // Frames drawn over the interval
	private float						timeleft; // Left time for current interval
	public Text						FPSLabel;

	void  Start ()
	{
		if (!FPSLabel)
		{
			Debug.Log("UtilityFramesPerSecond needs a Text component!");
			// Disabling the component stops Update from running without a label.
			enabled = false;
			return;
		}
		timeleft = updateInterval;
	}

	void  Update ()
	{
		timeleft -= TimeOptimizator.DeltaTime;
		// Each frame adds timeScale/deltaTime; with deltaTime 0.02 and timeScale 1 that adds 50,
		// and averaging over the frames gives fps.
		accum += Time.timeScale/ TimeOptimizator.DeltaTime;
		++frames;

		// Interval ended - update GUI text and start new interval
		if( timeleft <= 0.0 )
		{
			// display two fractional digits (f2 format)
			var fps = accum/frames;
			FPSLabel.text = fps.ToString("F2");

			// Below 10 shows red, 10 up to 25 shows yellow, and 25 or more shows green.
			if(fps < 10)
				FPSLabel.color = Color.red;
			else 
				if(fps < 25)
					FPSLabel.color = Color.yellow;
			else
				FPSLabel.color = Color.green;
			timeleft = updateInterval;
			accum = 0.0f;
			frames = 0;
		}
	}
}
