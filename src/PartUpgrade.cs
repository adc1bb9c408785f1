/*
 * Makes a rocket part clickable for upgrades. Start enlarges its box collider and spawns and
 * attaches a PartSelector label from Resources. A click, unless blocked, stores the part's name in
 * the static CurrentSelection that all parts and selectors share. It then refreshes the upgrades
 * UI and every selector.
 */
using UnityEngine;

public class PartUpgrade : MonoBehaviour
{
	/// <summary>
	/// Null until the first click; PartSelector hides percentages while it is null.
	/// </summary>
	public static string CurrentSelection;
	public bool blocked;
	UiUpgrades uiUpgrades;
	Global global;
	
	// Use this for initialization
	void Start ()
	{
		global = GameObject.Find("Global").GetComponent<Global>();
		uiUpgrades = GameObject.Find("Ui Camera/Menu/Upgrades").GetComponent<UiUpgrades>();
		
		// Size is in the part's local units, giving a larger click target.
		gameObject.GetComponent<BoxCollider>().size = Vector3.one * 2.0f;
		
		GameObject selector = (GameObject)Instantiate(Resources.Load<GameObject>("Prefabs/PartSelector"));
		selector.GetComponent<PartSelector>().Init(transform);
	}
	
	/// <summary>
	/// Expects a Player-tagged object with a Meshes child whose children each carry a Selector
	/// created by Start.
	/// </summary>
	public static void RefreshPercentages()
	{
		//get our rocket
		Transform meshesRoot = GameObject.FindGameObjectWithTag("Player").transform.FindChild("Meshes");
		
		//iterate through all parts (mesh transforms)
		for(int i = 0; i < meshesRoot.childCount; i++)
		{
			Transform meshTr = meshesRoot.GetChild(i);
			PartSelector selector = meshTr.FindChild("Selector").GetComponent<PartSelector>();

			if(string.Equals(meshTr.name, CurrentSelection))
			{
				Global global = GameObject.Find("Global").GetComponent<Global>();
				int percent = (int)global.UserData.RocketUpgrade.PartPercent[CurrentSelection];

				// Set before Select; the Select setter writes the same value again when the part
				// is below max level.
				selector.Percent = percent;
			}
			
			selector.Select = string.Equals(meshTr.name, CurrentSelection);
		}
	}
	
	void OnMouseDown()
	{
		if(blocked)
			return;
			
		// Must be set first, because both refreshes below read it.
		CurrentSelection = transform.name;
		
		uiUpgrades.Refresh();
		
		RefreshPercentages();
	}
	
	void OnMouseEnter()
	{
	}
	
	void OnMouseExit()
	{
	}
	
	void OnMouseUp()
	{
	}

}
