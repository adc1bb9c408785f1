/*
 * A button that scrolls the referenced Menu to toMenu, or pulses that screen when it is already
 * active. When triggerOnHwBackButton is set, Escape also fires it.
 */
using UnityEngine;

public class MenuSelector : ButtonBase
{
	public Menu menu;
	public string toMenu;
	public bool triggerOnHwBackButton;

	protected override void ExecuteButtonAction() 
	{
		if(menu.GetActiveMenu() != toMenu)
		{
			menu.ScrollToMenu(toMenu);
		}
		else
		{
			MenuScreen menuScreen = menu.transform.FindChild(menu.GetActiveMenu()).GetComponent<MenuScreen>();
			menuScreen.Push();
		}
	}
	
	void Update()
	{
		base.Update();
		
		if(triggerOnHwBackButton)
		{
			// The visibility check means only selectors whose button is currently rendered respond
			// to Escape, not those on menus scrolled off screen.
			if(Input.GetKeyDown(KeyCode.Escape) && button.GetComponent<Renderer>().isVisible)
				ExecuteButtonAction();
		}
	}
}
