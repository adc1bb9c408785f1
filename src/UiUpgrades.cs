/*
 * Shows or hides the part and binding upgrade buttons for the rocket part currently selected.
 * Refresh hides both buttons when nothing is selected. Otherwise it shows each button only while
 * that level is below the maximum, then refreshes every button left visible. Start calls Refresh
 * once, after finding Global.
 */
using UnityEngine;

public class UiUpgrades : MonoBehaviour {
	private Global global;
    private GameObject upgradePart, upgradeBindings;
	
	private void Awake()
	{
		upgradePart = transform.FindChild("PartUpgrade").gameObject;
		upgradeBindings = transform.FindChild("BindingUpgrade").gameObject;
	}

	private void Start()
	{
		global = GameObject.Find("Global").GetComponent<Global>();
		
		Refresh();
	}

	public void Refresh()
	{
	    string selection = PartUpgrade.CurrentSelection;
	    if (PartUpgrade.CurrentSelection == null)
	    {
	        upgradePart.SetActive(false);
            upgradeBindings.SetActive(false);
	    }
        else
	    {
	        bool isPartNotMax = global.UserData.RocketUpgrade.PartLevel[selection] < Rocket.MaxLevel;
	        // Window and Hull count as already at the maximum, so they never show a binding button
	        // and their BindingLevel entry is never read.
	        bool isBindingMax = (selection.Equals("Window") || selection.Equals("Hull")) || global.UserData.RocketUpgrade.BindingLevel[selection] == Rocket.MaxLevel;
	        upgradePart.SetActive(isPartNotMax);
            upgradeBindings.SetActive(!isBindingMax);
	        if (upgradePart.activeSelf)
	        {
	            upgradePart.GetComponent<ButtonPartUpgrade>().Refresh();
	        }
	        if (upgradeBindings.activeSelf)
	        {
                upgradeBindings.GetComponent<ButtonBindingUpgrade>().Refresh();
	        }
	    }
	}
}
