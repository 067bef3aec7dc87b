// Stand-in for the game's analytics service (not rebuilt): logs each event and keeps it in events,
// which the tests read.
using System.Collections.Generic;
using UnityEngine;

public class GAManager : MonoBehaviour
{
	public List<string> events = new List<string>();

	public void LogDesignEvent(string eventName)
	{
		keep("Design " + eventName);
	}

	public void LogBusinessEvent(string eventName, string currency, int amount)
	{
		keep("Business " + eventName + " " + currency + " " + amount);
	}

	void keep(string gaEvent)
	{
		events.Add(gaEvent);
		Debug.Log("GAManager: " + gaEvent);
	}
}
