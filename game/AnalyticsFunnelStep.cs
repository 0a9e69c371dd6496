/*
 * Sends a Unity Analytics custom event named by the caller, carrying eventFired set to 1.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using System.Collections.Generic;

public class AnalyticsFunnelStep : MonoBehaviour {

	public void FireFunnelStep(string eventName) {
		Analytics.CustomEvent(eventName, new Dictionary<string, object>
			{
				{ "eventFired", 1 }
			});
	}

}
