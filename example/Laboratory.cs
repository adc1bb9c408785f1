// The "Laboratory" level: the rocket on its platform, the upgrade panel and the camera that turns
// the rocket.
using UnityEngine;

public static partial class Host
{
	static void BuildLaboratory()
	{
		Transform ui = At(Node("Ui Camera", null, typeof(Camera)), 1000, 0, 0).transform;
		Label("Value", Node("Coins", ui).transform, "");
		Label("InfoPopUp", ui, "").gameObject.AddComponent<ComboHit>();
		Transform menu = At(Node("Menu", ui), 0, 0, 10).transform;
		Transform upgrades = Node("Upgrades", menu).transform;
		UpgradeButton<ButtonPartUpgrade>("PartUpgrade", upgrades);
		UpgradeButton<ButtonBindingUpgrade>("BindingUpgrade", upgrades);
		upgrades.gameObject.AddComponent<UiUpgrades>();
		Button<Launch>("Launch", menu);
		Button<ButtonLoadLevel>("Back", menu).levelName = "MainMenu";

		RocketControllerUpgrade controller = Controller<RocketControllerUpgrade>();
		controller.priceHull = Scope(100, 600);
		controller.priceWindow = Scope(80, 500);
		controller.priceEngine = Scope(120, 700);
		controller.priceFuelTank = Scope(60, 400);
		controller.priceGenerator = Scope(150, 800);
		controller.priceWing = Scope(100, 600);
		controller.priceBooster = Scope(150, 800);
		controller.priceAmmo = Scope(80, 500);
		controller.priceGun = Scope(200, 900);
		// The rocket starts before the camera that blocks its parts during the intro.
		BuildRocket(0);
		MainCamera("Main Camera", -20).gameObject.AddComponent<UpgradeCamera>();
	}

	// Hidden until a part is chosen, as the panel starts.
	static void UpgradeButton<T>(string name, Transform parent) where T : ButtonBase
	{
		T button = Button<T>(name, parent);
		Transform icon = Node("Icon", button.transform).transform;
		Label("Level", icon, "");
		Bar("UpgradeBar", icon);
		button.gameObject.SetActive(false);
	}
}
