/*
 * Moves a root object so that one of its child menu screens is shown, either animated by
 * ScrollToMenu or at once by ShowMenu. Awake records each child's world position by name, adds a
 * MenuScreen to every child and marks the first child as active.
 */
using UnityEngine;
using System.Collections.Generic;

public class Menu : MonoBehaviour
{
	Transform rootMenu;
	Vector3 origRootMenuPos;
	
	Dictionary<string, Vector3> menusPositions;
	Vector3 toMenu;
	
	string activeMenu;
	
	Global global;
	
	/// <summary>
	/// -1 means idle; otherwise time holds the seconds left of a scroll that lasts AnimSpeed
	/// seconds.
	/// </summary>
	float time = -1.0f;
	
	static float AnimSpeed = 2.0f;
	void Awake()
	{
		global = GameObject.Find("Global").GetComponent<Global>();
		
		rootMenu = transform;
		origRootMenuPos = transform.position;
		
		menusPositions = new Dictionary<string, Vector3>();
		for(int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			// Children with duplicate names overwrite each other's entry.
			menusPositions[child.name] = child.position;
			
			child.gameObject.AddComponent<MenuScreen>();
		}
		
		activeMenu = transform.GetChild(0).name;
	}
	
	void Update()
	{
		if(time == -1.0f)
			return;

		if(time != 0)
		{
			// time equals AnimSpeed only before its first decrement, so Swoop plays once per
			// scroll.
			if(time == AnimSpeed)
				global.AudioMgr.PlaySound("Swoop");
			
			time = Mathf.Max(0, time - Time.deltaTime);
				
			// t rises to 1 as time reaches 0, so the root ends exactly on toMenu.
			rootMenu.position = Vector3.Lerp(rootMenu.position, toMenu, (AnimSpeed - time) * (1.0f / AnimSpeed));
		}
		else
			time = -1.0f;
	}
	
	public void ScrollToMenu(string menuName)
	{
		activeMenu = menuName;
		
		// Mirrors the child about the original root position. The root moves by orig minus child,
		// so the child lands where the root started. Example: root at (0,0,0) and child at
		// (10,0,0) put the root at (-10,0,0).
		toMenu = -menusPositions[menuName] + 2.0f * origRootMenuPos;
		time = AnimSpeed;
	}
	
	public void ShowMenu(string menuName)
	{
		activeMenu = menuName;
		
		rootMenu.position = -menusPositions[menuName] + 2.0f * origRootMenuPos;
	}
	
	public string GetActiveMenu()
	{
		return activeMenu;
	}
}
