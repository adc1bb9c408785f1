using UnityEngine;

/// <summary>
/// Persistent holder for analytics, audio and user data; only the first instance survives scene
/// loads.
/// </summary>
public class Global : MonoBehaviour {

	private static bool created = false;
	private Transform analytics;
	private Transform audioMgr;
	private Transform userData;
	
	private void Awake()
	{
		if (created)
		{
			// Duplicates come from reloading the scene holding this object; Destroy runs at the
			// end of the frame, so the copy is hidden at once and never starts.
			this.gameObject.SetActive(false);
			Destroy(this.gameObject);
			return;
		}
		else
		{
			DontDestroyOnLoad(this.gameObject);
			created = true;
		}

		analytics = transform.FindChild("GoogleAnalytics");
		audioMgr = transform.FindChild("AudioMgr");
		userData = transform.FindChild("UserData");
	}

	private void Start()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		Analytics.StartSession();
		Analytics.LogScreen("com.sollerex.rocketcraze3d");
		AudioMgr.PlayMusic("Music001", 0.5f);
	}

	public void LoadLevel(string levelName)
	{
		Application.LoadLevel(levelName);
	}

	#region Getters && Setters
	public GoogleAnalyticsV3 Analytics
	{
		get { return analytics.GetComponent<GoogleAnalyticsV3>(); }
	}

	public AudioMgr AudioMgr
	{
		// Unlike the other getters, this returns null when the child is missing.
		get { return audioMgr != null ? audioMgr.GetComponent<AudioMgr>() : null; }
	}

	public UserData UserData
	{
		get { return userData.GetComponent<UserData>(); }
	}
	#endregion
}
