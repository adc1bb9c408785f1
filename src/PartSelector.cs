/*
 * A floating label attached to a rocket part that shows a display name, an icon and an upgrade
 * percentage. Init parents it to the part and sets its text. Select shows the percentage only for
 * the selected part while it is below Rocket.MaxLevel. Update keeps the label facing the same way.
 * For parts other than Hull and Engine, it fades the label and toggles the part's collider by how
 * directly the part faces the camera, so only parts turned toward the viewer can be clicked.
 */
using UnityEngine;

public class PartSelector : MonoBehaviour
{
	public void Init(Transform part)
	{
		// PartUpgrade.RefreshPercentages finds this object by the name "Selector".
		name = "Selector";
		
		transform.parent = part;
		// Sits at the part's box collider center, in the part's local space, because the part is
		// now the parent.
		transform.localPosition = part.gameObject.GetComponent<BoxCollider>().center;
		transform.localRotation = Quaternion.identity;
		
		// Three part names get two-line display names; all others show as-is.
		string text = part.name;
		if(string.Equals(text, "FuelTank"))
			text = "Fuel\nTank";
		if(string.Equals(text, "Generator"))
			text = "Nitro\nTank";
		if(string.Equals(text, "Ammo"))
			text = "Ammo\nClip";
		
		icon = transform.FindChild("Icon").GetComponent<MeshRenderer>();
		this.text = transform.FindChild("Text").GetComponent<tk2dTextMesh>();
		percent = transform.FindChild("Percent").GetComponent<tk2dTextMesh>();
		this.text.text = text;
		
		// Must come after the child lookups, because the Select setter uses percent.
		Select = string.Equals(part.name, PartUpgrade.CurrentSelection);
	}
	
	bool selected;
	public bool Select
	{
		get{return selected;}
		
		set
		{
			// With nothing selected, the percentage is hidden and selected keeps its previous
			// value.
			if(PartUpgrade.CurrentSelection == null)
				percent.gameObject.SetActive(false);
			else
			{
				Global global = GameObject.Find("Global").GetComponent<Global>();
				// The level and percent are those of the current selection; when value is false
				// the percentage is hidden anyway.
				bool notMaxLevel = global.UserData.RocketUpgrade.PartLevel[PartUpgrade.CurrentSelection] < Rocket.MaxLevel;
				
				percent.gameObject.SetActive(notMaxLevel && value);
				if(notMaxLevel && value)
					Percent = (int)global.UserData.RocketUpgrade.PartPercent[PartUpgrade.CurrentSelection];
				
				selected = value;
			}
				
		}
	}
	public int Percent
	{
		set
		{
			percent.text = string.Format("{0}%", value);
		}
	}
	
	
	MeshRenderer icon;
	tk2dTextMesh text;
	tk2dTextMesh percent;
	
	// Update is called once per frame
	void Update()
	{
		if(transform.parent != null)
		{
			transform.rotation = Quaternion.LookRotation(Vector3.back);
			
			if(!string.Equals("Hull", transform.parent.name) && !string.Equals("Engine", transform.parent.name))
			{
				// dot is 1 when the part's forward axis points straight back at the camera. Above
				// 0.5, within 60 degrees, the part's collider stays enabled.
				float dot = Vector3.Dot(-transform.parent.forward, Camera.main.transform.forward);
				transform.parent.GetComponent<BoxCollider>().enabled = dot > 0.5f;
				
				// Remaps 0.5..1 to an alpha of 0..1. Example: dot 0.75 gives alpha 0.5, and
				// anything at or below 0.5 is invisible, matching the disabled collider.
				dot = Mathf.Max(0.0f, dot * 2.0f - 1.0f);
				
				// Red marks the selected part, white the others.
				text.color = selected ? new Color(1.0f, 0.0f, 0.0f, dot) : new Color(1.0f, 1.0f, 1.0f, dot);
				percent.color = selected ? new Color(1.0f, 0.0f, 0.0f, dot) : new Color(1.0f, 1.0f, 1.0f, dot);
				icon.material.color = selected ? new Color(1.0f, 0.0f, 0.0f, dot) : new Color(1.0f, 1.0f, 1.0f, dot);
			}
			else
			{
				// Hull and Engine stay fully opaque and their colliders are never toggled.
				text.color = selected ? new Color(1.0f, 0.0f, 0.0f, 1.0f) : new Color(1.0f, 1.0f, 1.0f, 1.0f);
				percent.color = selected ? new Color(1.0f, 0.0f, 0.0f, 1.0f) : new Color(1.0f, 1.0f, 1.0f, 1.0f);
				icon.material.color = selected ? new Color(1.0f, 0.0f, 0.0f, 1.0f) : new Color(1.0f, 1.0f, 1.0f, 1.0f);
			}
		}
	}
}
