/*
 * When a rocket enters this cloud's trigger, the cloud immobilizes the rocket, shows a lightning
 * bolt and darkens, then ignores further entries for five seconds.
 */
using UnityEngine;

public class EntityThunderCloud : MonoBehaviour
{
	GameObject cloud;
	GameObject thunder;

	public static float BoltTime = 0.4f;
	private static float ReactivateTime = 5;

	float time;
	Color origColor;

	private void Awake()
	{
		cloud = transform.FindChild("Mesh").gameObject;
		thunder = transform.FindChild("Thunder").gameObject;
	}

	private void Start()
	{
		thunder.SetActive(false);
		origColor = cloud.GetComponent<Renderer>().material.color;
	}

	private void Update()
	{
		if(time != 0.0f)
		{
			// With 5 s on the timer, the bolt hides after 0.4 s. The lerp factor, time minus 3.5,
			// keeps the cloud dark until 4.5 s remain and fades it back to its original colour by
			// 3.5 s.
			time = Mathf.Max(time - Time.deltaTime, 0.0f);

			if(time <= ReactivateTime - BoltTime)
			{
				if(thunder.activeSelf)
					thunder.SetActive(false);
			}

			cloud.GetComponent<Renderer>().material.color =
				Color.Lerp(origColor, Color.gray * 0.5f, time - ReactivateTime * 0.7f);
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		if(time != 0.0f)
			return;
	
		Transform root = other.transform.root;
		if(root == null)
			return;

		Rocket rocket = root.GetComponent<Rocket>();
		if(rocket != null)
		{
			GameObject.Find("Global").GetComponent<Global>().AudioMgr.PlaySound("Thunder");
			rocket.Immobilize();
			thunder.SetActive(true);
			cloud.GetComponent<Renderer>().material.color = Color.gray * 0.5f;
			GameObject.Find("Game").GetComponent<Game>().ThunderStruck();
			time = ReactivateTime;
		}
	}
}
