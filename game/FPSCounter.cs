using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Measures frames per second and steps the game resolution based on the running average.
/// </summary>
public class FPSCounter : PersistentSingleton<FPSCounter> {

	/* Should FPS log text be displayed. */
	public bool displayFPS;

	/* Average FPS estimate. */
	[HideInInspector]
	public float avgFPS;

	/* Current FPS estimate. */
	[HideInInspector]
	public float currentFPS;

	/// <summary>
	/// This is the frame-rate goal used for the resolution steps. Start resets any non-positive
	/// value to 42.
	/// </summary>
	public int targetFPS = 42;

	/* Text component where the FPS estimate is diplayed. */
	private Text text;

	private float sumFPS;
	private List<float> listFPS = new List<float>();

	public override void Awake () {
		base.Awake();
		if (wasDestroyed) return;

		text = GetComponent<Text>();
	}

	// Use this for initialization
	void Start () {
		// This overrides the inspector value, so the text always starts hidden.
		displayFPS = false;
		// Disable the text if we are not displaying it. (FPSCounter object exists, but inactive)
		if(!displayFPS)
			text.enabled = false;

		// Default target if not set, so we don't try to increment the size with an invalid target.
		if(targetFPS <= 0) {
			targetFPS = 42;
		}
	}

	void OnEnable () {
		/* When this object becomes active, begin the process of estimating FPS. */
		StartCoroutine(CalculateFPS());
	}

	void OnDisable () {
		/* Stop the FPS estimate. */
		StopAllCoroutines();
	}

	/// <summary>
	/// Restart the average. This is called after each resolution change so earlier samples do not
	/// count.
	/// </summary>
	public void ClearFPSList () {
		listFPS.Clear();
		sumFPS = 0f;
	}
	
	/* Actual process of estimating FPS. */
	IEnumerator CalculateFPS () {
		// Scaled time is used here, so with timeScale at 0 this warm-up never ends.
		float timeSnapshot = Time.time;
		/* Don't actually measure fps for the first 2 seconds of gameplay. Entities, etc are being 
		 * instantiated during that time which is generally more intensive on the processor.
		 * 
		 * Also, waiting for this helps shield against skewing the average. */
		while (Time.time - timeSnapshot < 2f) { yield return 0; }

		/* This loop never ends. */
		while(true) {

			/* Count the time of one estimate with unscaled time, since adjusting the timeScale would
			 * skew the estimate! Otherwise we would get really low values while using time controls. */
			float startCounting = Time.unscaledTime;
			/* Snapshot of the number of frames rendered since start of the game. */
			int startFrameCount = Time.renderedFrameCount;

			/* Count time until we have ellapsed 0.5 seconds.
			 * Wait this amount of time once per loop. */
			while (Time.unscaledTime - startCounting < 0.5f) { yield return 0; }

			/* End of our estimate. */
			float endCounting = Time.unscaledTime;
			/* Number of frames rendered since start of the game. This will always be larger than before,
			 * even when game is paused. */
			int endFrameCount = Time.renderedFrameCount;

			/* Estimate FPS for the last 0.5 seconds. */
			currentFPS = (endFrameCount - startFrameCount) / (endCounting - startCounting);

			// The average is taken over all samples since the last clear, not over a sliding
			// window.
			sumFPS += currentFPS;
			listFPS.Add(currentFPS);
			avgFPS = sumFPS / listFPS.Count;

			/* If displaying of FPS log messages is toggled on, then display it in the form of a string. */
			if(displayFPS) {
				text.text = avgFPS.ToString("N1");
			}
		}
	}

	/*
	 * Automatic increases up the resolution chain as long as we are above our target framerate.
	 * 
	 * There are two thresholds: 0.5, and 0.2! Our framerate must be above (or below) the targetFPS by
	 * both of these percentages in order to see no-thresholded, instant changes in the resolution. This
	 * is to mitigate the amount of times that the resolution is changed by another step. A player
	 * shouldn't get a degradation in quality after a brief drop of an FPS, and there shouldn't be an
	 * upgrade in quality after an only brief increase in FPS. We want the game to feel consistent.
	 */
	public void IncrementResolution () {
		// Returns without action when the setting is off, after 5 steps, or before any sample has
		// been taken.
		if(!LevelCounter.automaticGraphics || 
		   LevelCounter.nbOfDownresIncrements == 5 || avgFPS <= 0) {
			return;
		}

		// The allowed step shrinks as steps accumulate: ±50%, then ±30%, then ±20%, then ±10%.
		float distributionFromTargetFPS = 0.1f;
		switch (LevelCounter.nbOfDownresIncrements) {
		case 0:
			distributionFromTargetFPS = 0.5f;
			break;
		case 1:
			distributionFromTargetFPS = 0.3f;
			break;
		case 2:
			distributionFromTargetFPS = 0.2f;
			break;
		default:
			break;
		}
		
		// Example: 63 fps over a target of 42 gives a ratio of 1.5, which at step 0 maps to a
		// factor of 1.5, the maximum allowed.
		float fpsRatio = avgFPS / targetFPS;
		
		float higherThresholdPercentage = LevelCounter.nbOfDownresIncrements < 2 ? 0.5f : 0.2f;
		
		float suggestedDistribution = Mathf.Lerp(1f - distributionFromTargetFPS, 1f + distributionFromTargetFPS, Mathf.InverseLerp(1f - higherThresholdPercentage, 1f + higherThresholdPercentage, fpsRatio));
		
		// No overlapping allowed - only consider one downres increment, no matter how high the avgFPS.
		suggestedDistribution = Mathf.Clamp(suggestedDistribution, 1f - distributionFromTargetFPS, 1f + distributionFromTargetFPS);
		
		// This scales the current game size, not the native size, so successive steps compound.
		int suggestedWidth = (int) (LevelCounter.gameScreenWidth * suggestedDistribution);
		int suggestedHeight = (int) (LevelCounter.gameScreenHeight * suggestedDistribution);
		
		// Based on experimentation, these dimensions are the generally the smallest before
		// losing a noticeable amount of visual clarity.
		if(suggestedWidth < 560) {
			suggestedWidth = 560;
			// Keep the native aspect ratio: 560 wide at 16:9 gives 315 high, which is then rounded
			// up to 316.
			suggestedHeight = (int) (560f / ((float) LevelCounter.nativeScreenWidth / (float) LevelCounter.nativeScreenHeight));
		}
		
		// Downres increments must always be equal to multiples of 4.
		while(suggestedWidth % 4 != 0) {
			suggestedWidth++;
		}
		while(suggestedHeight % 4 != 0) {
			suggestedHeight++;
		}

		// Don't allow the downres to go above or beyond the native dimensions.
		if(suggestedWidth > LevelCounter.nativeScreenWidth || 
		   suggestedHeight > LevelCounter.nativeScreenHeight) {
			// Both dimensions fall back to native together so the aspect ratio is kept.
			suggestedWidth = LevelCounter.nativeScreenWidth;
			suggestedHeight = LevelCounter.nativeScreenHeight;
		}
		
		LevelCounter.gameScreenWidth = suggestedWidth;
		LevelCounter.gameScreenHeight = suggestedHeight;

		// Every call past the guard counts as a step, even when the size did not change.
		LevelCounter.nbOfDownresIncrements += 1;
		SaveLoad.Save();

		ClearFPSList();
	}


}
