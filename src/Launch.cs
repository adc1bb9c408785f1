/*
 * A button that asks Global to load the scene named "Loading".
 */
using UnityEngine;

public class Launch : ButtonBase
{
	protected override void ExecuteButtonAction()
	{
		Global global = GameObject.Find("Global").GetComponent<Global>();
		global.LoadLevel("Loading");
	}
}
