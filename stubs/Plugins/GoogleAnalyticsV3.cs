// Stand-in for the Google Analytics V3 plug-in: keeps what it was told; nothing is sent.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
	public bool sessionStarted;
	public List<string> screens = new List<string>();

	public void StartSession()
	{
		sessionStarted = true;
	}

	public void LogScreen(string title)
	{
		screens.Add(title);
	}
}
