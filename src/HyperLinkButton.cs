/*
 * Opens the url field through Application.OpenURL when the button action runs.
 */
using UnityEngine;

public class HyperLinkButton : ButtonBase {

	public string url = "http://www.google.com/";

	protected override void ExecuteButtonAction()
	{
		Application.OpenURL(url);
	}
}
