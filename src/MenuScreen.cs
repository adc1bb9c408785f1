/*
 * Gives a menu screen a short press pulse. Push plays a click and sets time to 0. Update then
 * scales the screen up toward 1.25 and back over AnimTime seconds. After that it snaps the scale
 * to one and returns to the idle value of -1.
 */
using UnityEngine;

public class MenuScreen : MonoBehaviour
{
	Global global;
	float time = -1.0f;
	static float AnimTime = 0.25f;
	
	void Awake()
	{
		global = GameObject.Find("Global").GetComponent<Global>();
	}
	
	void Update() 
	{
		if(time == -1.0f)
			return;
			
		// Min clamps exactly to AnimTime, so the equality check below reliably ends the pulse.
		time = Mathf.Min(time + Time.deltaTime, AnimTime);
		
		float normTime = time * (1.0f / AnimTime);
		
		if(normTime <= 0.5f)
			transform.localScale = Vector3.Lerp(Vector3.one, Vector3.one * 1.25f, normTime);
		else
			transform.localScale = Vector3.Lerp(Vector3.one * 1.25f, Vector3.one, normTime);
		
		if(time == AnimTime)
		{
			time = -1.0f;
			transform.localScale = Vector3.one;
		}
	}
		
	public void Push()
	{
		time = 0.0f;

		global.AudioMgr.PlaySound("Click");
		
	}
}
