/*
 * Tallies a flight's coins, distance and best combo, then after GameOver shows the results as a
 * chain of pop-ups and pays out. Update walks Distance, Collected, ComboHit and Summary, and each
 * step waits until the pop-up is free. Collected is skipped when no coins were picked up, and
 * ComboHit is skipped when the combo is 0 or 1. The awarded-coins line is updated at each step,
 * and the summary step writes the full results and saves the user data.
 */
using UnityEngine;

public class FlightResults : MonoBehaviour
{
	int coins;
	int distance;
	int comboHit;

	ComboHit infoPopUp;

	private static string PopUpSound = "Ufo000Shield004";

	enum Result
	{
		Distance = 0,
		Collected,
		ComboHit,
		Summary
	}

	GameObject summary;
	Result resultState;

	/// <summary>
	/// At -1, Update stays idle; GameOver sets it to zero.
	/// </summary>
	float resultsTime = -1;
	bool newRecord;

	Global global;

	void Start()
	{
		global = GameObject.Find("Global").GetComponent<Global>();
		infoPopUp = transform.parent.FindChild("InfoPopUp").GetComponent<ComboHit>();
		// On the first launch this starts as true, so no new-record pop-up appears then.
		newRecord = global.UserData.LaunchNumber == 1;
		summary = transform.FindChild("Summary").gameObject;
		summary.SetActive(false);
	}

	void Update()
	{
		if(resultsTime == -1)
			return;

		resultsTime += Time.deltaTime;

		switch(resultState)
		{
		case Result.Distance:
			if(infoPopUp.IsAvailable())
			{
				global.AudioMgr.PlaySound(PopUpSound);

				summary.SetActive(true);
				// Integer division counts whole thousands of distance, so 2500 gives 2.
				RefreshCoinsAwarded(GetDistance() / 1000);

				infoPopUp.SetOrigPosition(infoPopUp.transform.localPosition + Vector3.up);
				infoPopUp.QueuedPopUp(string.Format("Distance\n{0} miles", distance));
				resultState = coins != 0 ? Result.Collected :
					(comboHit != 0 && comboHit != 1 ? Result.ComboHit : Result.Summary);
			}
			break;

		case Result.Collected:
			if(infoPopUp.IsAvailable())
			{
				global.AudioMgr.PlaySound(PopUpSound);
				RefreshCoinsAwarded(GetDistance() / 1000 + coins);

				infoPopUp.QueuedPopUp(string.Format("Collected\n{0} coins", coins));
				resultState = (comboHit != 0 && comboHit != 1 ? Result.ComboHit : Result.Summary);
			}
			break;	
		
		case Result.ComboHit:
			if(infoPopUp.IsAvailable())
			{
				global.AudioMgr.PlaySound(PopUpSound);
				RefreshCoinsAwarded(CoinsAwarded());

				infoPopUp.QueuedPopUp(string.Format("Combo Hit\nx {0}", comboHit));
				resultState = Result.Summary;
			}
			break;

		case Result.Summary:
			if(infoPopUp.IsAvailable())
			{
				// An active Full panel marks the results as shown, so ShowFullResults runs once.
				if(!summary.transform.FindChild("Full").gameObject.activeSelf)
				{
					ShowFullResults();
				}
			}
			break;
		}
	}

	void RefreshCoinsAwarded(int coins)
	{
		tk2dTextMesh t = summary.transform.FindChild("Awarded/Value").GetComponent<tk2dTextMesh>();
		Renderer r = summary.transform.FindChild("Awarded/CoinSprite").GetComponent<Renderer>();

		t.text = string.Format("+{0}", coins);
		// Places the coin sprite right of the centred text, half the text width plus 0.65 of the
		// sprite width away.
		r.transform.localPosition = t.transform.localPosition
			+ Vector3.right * (t.GetEstimatedMeshBoundsForString(t.text).size.x * 0.5f + r.bounds.size.x * 0.65f);
	}

	public void AddCoin()
	{
		coins ++;
	}

	public int GetCoins()
	{
		return coins;
	}

	/// <summary>
	/// Keeps the largest distance reported; the first report above the stored record shows a
	/// pop-up.
	/// </summary>
	public void SetDistance(int distance)
	{
		this.distance = Mathf.Max(this.distance, distance);
		if(newRecord == false)
		{
			if(distance > global.UserData.RecordDistance)
			{
				infoPopUp.PopUp("New record!");
				newRecord = true;
			}
		}
	}

	public int GetDistance()
	{
		return distance;
	}

	public void SetComboHit(int comboHit)
	{
		this.comboHit = Mathf.Max(this.comboHit, comboHit);
	}
	
	public int GetComboHit()
	{
		return comboHit;
	}

	public void GameOver()
	{
		GameObject.Find("Ui/InfoPopUp").GetComponent<ComboHit>().ClearQueue();
		GameObject.Find("Ui/InfoPopUp").GetComponent<ComboHit>().QueuedPopUp("Mission\nFailed!", 1.5f);
		resultsTime = 0.0f;
	}

	void ShowFullResults()
	{
		Transform full = summary.transform.FindChild("Full");
		full.gameObject.SetActive(true);

		full.FindChild("Launch").GetComponent<tk2dTextMesh>().text =
			string.Format("Launch {0}", global.UserData.LaunchNumber);

		full.FindChild("Distance/Value").GetComponent<tk2dTextMesh>().text = distance.ToString();
		full.FindChild("Coins/Value").GetComponent<tk2dTextMesh>().text = coins.ToString();
		full.FindChild("ComboHit/Value").GetComponent<tk2dTextMesh>().text = string.Format("x {0}", comboHit);

		// The flight is paid out once, when its results are complete.
		global.UserData.Coins += CoinsAwarded();
		global.UserData.RecordDistance = Mathf.Max(global.UserData.RecordDistance, distance);
		global.UserData.LaunchNumber++;
		global.UserData.SaveAfterFlightData();
	}

	/// <summary>
	/// Thousands of distance plus coins, times the combo with 0 counted as 1, so 2500 distance, 3
	/// coins and combo 4 give (2 + 3) × 4 = 20.
	/// </summary>
	public int CoinsAwarded()
	{
		return (GetDistance() / 1000 + GetCoins()) * Mathf.Max(1, GetComboHit());
	}
}
