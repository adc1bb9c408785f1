/*
 * A button that quits the application; Application.Quit has no effect in the editor.
 */
using UnityEngine;

public class MainMenuExit : ButtonBase
{
	protected override void ExecuteButtonAction() 
	{
		Application.Quit();
	}
}
