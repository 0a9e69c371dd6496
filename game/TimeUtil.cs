using System;
using System.Collections;
using UnityEngine;

public static class TimeUtil
{
	static float timerStart;

	/// <summary>
	/// Hands the setter the value from 'from' to 'to' each frame and ends on exactly 'to'. Curve 0 is
	/// linear, 1 eases out. It runs on real time unless told otherwise, so the win screen's counters
	/// and the tutorial's texts finish while the game stands still.
	/// </summary>
	public static IEnumerator ChangeFloatOverTime(float from, float to, float duration, Action<float> setter, int curve = 0, bool unscaled = true)
	{
		float start = unscaled ? Time.unscaledTime : Time.time;
		while (true)
		{
			float now = unscaled ? Time.unscaledTime : Time.time;
			float t = duration > 0f ? Mathf.Clamp01((now - start) / duration) : 1f;
			if (t >= 1f)
			{
				setter(to);
				yield break;
			}
			if (curve == 1)
			{
				t = Mathf.Sin(t * Mathf.PI * 0.5f);
			}
			setter(from + (to - from) * t);
			yield return null;
		}
	}

	/// <summary>
	/// One shared timer on real time: reset restarts it; the answer is whether duration has passed
	/// since the last restart.
	/// </summary>
	public static bool CheckTimer(float duration, bool reset = false)
	{
		if (reset)
		{
			timerStart = Time.unscaledTime;
		}
		return Time.unscaledTime - timerStart >= duration;
	}

	/// <summary>
	/// 75 gives "1:15"; with padMinutes, "01:15".
	/// </summary>
	public static string SecondsToMinutesAndSeconds(int seconds, bool padMinutes = false)
	{
		int minutes = seconds / 60;
		int rest = Math.Abs(seconds % 60);
		return (padMinutes ? minutes.ToString("00") : minutes.ToString()) + ":" + rest.ToString("00");
	}
}
