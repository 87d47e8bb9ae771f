/*
 * Builds each scene in code and registers the builders in Engine.Scenes by scene name. MainMenu
 * creates the UIManager and its panels, fills the manager's fields with the objects it makes and
 * hooks buttons to manager methods. Game creates the player car, a traffic car, their driver rigs
 * and the world objects. The helpers at the end each create a named object under a parent,
 * optionally inactive, and add components to it, so each builder is a sequence of those calls.
 */
using System.Collections.Generic;
using System.Reflection;
using RootMotion.FinalIK;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// The game's scenes, made in code the way the scene files hold them: objects, components, field
// values and the buttons' onClick calls.
public static class Scenes
{
    public static void Register()
    {
        Engine.Scenes["Loading"] = Loading;
        Engine.Scenes["MainMenu"] = MainMenu;
        Engine.Scenes["Game"] = Game;
        // LevelPractice reuses the Game builder, so both scene names produce the same objects.
        Engine.Scenes["LevelPractice"] = Game;
    }

    static void Loading()
    {
        GameObject loading = Make("Loading");
        loading.AddComponent<bl_SceneLoader>();
        loading.AddComponent<SceneLoad>().NextSceneName = "MainMenu";
    }

    static void MainMenu()
    {
        GameObject canvas = Make("Canvas");
        UIManager ui = Make("UIManager").AddComponent<UIManager>();
        ui.Orbit = Make("CameraOrbit").AddComponent<bl_CameraOrbit>();
        ui.Loader = Make("SceneLoader").AddComponent<bl_SceneLoader>();
        Make("AdManager").AddComponent<AdManager>();
        // This component is the callback target for the pack labels: Localize calls the named
        // method on it after looking up a translation and before writing the text, so the method
        // can alter MainTranslation.
        ParamaterLocalization amounts = Make("Localization").AddComponent<ParamaterLocalization>();

        ui.Header = Make("HeaderPanel", canvas);
        // The header label starts the list; the market label is added below, so both labels end up
        // in PlayerCashTexts.
        ui.PlayerCashTexts = new List<Text> { Label("HeaderCash", ui.Header) };
        ui.BonusMoneyCount = Label("BonusMoneyCount", ui.Header);
        Click("Menu", ui.Header, ui.Menu);
        Click("OpenFortunaWheel", ui.Header, ui.OpenFortunaWheel);

        ui.MenuPanel = Make("MenuPanel", canvas);
        Click("Levels", ui.MenuPanel, ui.Levels);
        Click("FreeMode", ui.MenuPanel, () => ui.CarSelection(1));
        Click("Practice", ui.MenuPanel, ui.CarSelectionPractice);
        Click("Market", ui.MenuPanel, ui.Market);
        Click("Settings", ui.MenuPanel, ui.Settings);
        Localized("WatchVideoText", Click("WatchVideo", ui.MenuPanel, ui.WatchVideo), "EarnMoney", amounts, "EarnMoney");
        Click("BestScores", ui.MenuPanel, ui.BestScores);
        Click("RateUs", ui.MenuPanel, () => ui.OpenUrl("https://example.com/rate"));

        // From here every panel is made inactive, so Program's click and show cannot reach its
        // contents until something activates the panel.
        ui.LevelsPanel = Make("LevelsPanel", canvas, false);
        Click("Level1", ui.LevelsPanel, () => ui.LevelSelect(1));
        Click("Level2", ui.LevelsPanel, () => ui.LevelSelect(2));

        ui.CarSelectPanel = Make("CarSelectPanel", canvas, false);
        ui.textCarName = Label("CarName", ui.CarSelectPanel);
        ui.sliderCarSpeed = Make("CarSpeed", ui.CarSelectPanel).AddComponent<Slider>();
        ui.sliderCarBrake = Make("CarBrake", ui.CarSelectPanel).AddComponent<Slider>();
        ui.sliderCarAccel = Make("CarAccel", ui.CarSelectPanel).AddComponent<Slider>();
        Click("Next", ui.CarSelectPanel, () => ui.ChangeTarget(true));
        Click("Prev", ui.CarSelectPanel, () => ui.ChangeTarget(false));
        ui.BtnBuy = Click("BuyCar", ui.CarSelectPanel, ui.BuyCar);
        // Price labels are children of their buy buttons, not of the panel.
        ui.CarPrice = Label("CarPrice", ui.BtnBuy);
        ui.BtnBuyTurbo = Click("BuyTurbo", ui.CarSelectPanel, ui.BuyTurbo);
        ui.CarTurboPrice = Label("CarTurboPrice", ui.BtnBuyTurbo);
        ui.BtnSelect = Click("Select", ui.CarSelectPanel, ui.SelectTarget);

        ui.FortunaWheel = Make("FortunaWheelPanel", canvas, false);
        Click("Spin", ui.FortunaWheel, ui.OpenFreeReward);
        Click("CloseFortunaWheel", ui.FortunaWheel, ui.CloseFortunaWheel);
        ui.FreeRewardPanel = Make("FreeRewardPanel", canvas, false);
        Click("WatchVideoEarnWheel", ui.FreeRewardPanel, ui.WatchVideoEarnWheel);
        Click("CloseFreeReward", ui.FreeRewardPanel, ui.CloseFreeReward);
        ui.OpenAllCarsPanel = Make("OpenAllCarsPanel", canvas, false);
        ui.DeviceLowPanel = Make("DeviceLowPanel", canvas, false);

        ui.MarketPanel = Make("MarketPanel", canvas, false);
        ui.PlayerCashTexts.Add(Label("MarketCash", ui.MarketPanel));
        Click("MarketBack", ui.MarketPanel, ui.Menu);
        GameObject pages = Make("Pages", ui.MarketPanel);
        GameObject[] page = { Make("Page1", pages), Make("Page2", pages) };
        MarketPanel paging = ui.MarketPanel.AddComponent<MarketPanel>();
        paging.PagesObject = pages;
        // BtnNext and BtnPrev are bound to the MarketPanel component made just above, so paging
        // must exist before these buttons are made.
        paging.btnNext = Click("NextPage", ui.MarketPanel, paging.BtnNext);
        paging.btnPrev = Click("PrevPage", ui.MarketPanel, paging.BtnPrev);
        MarketManager market = ui.MarketPanel.AddComponent<MarketManager>();
        market.infoText = Label("MarketInfo", ui.MarketPanel);
        market.BtnRestores = new List<GameObject> { Click("Restore", ui.MarketPanel, ui.RestoreCars) };
        // the products in the order of the store catalogue; the market manager wires their buttons
        market.Products = new List<Product>();
        string[] packs = { "100k", "250k", "350k", "500k" };
        int[] money = { 100000, 250000, 350000, 500000 };
        for (int i = 0; i < packs.Length; i++)
        {
            // i / 3 places packs 0 to 2 on Page1 and pack 3, "500k", on Page2, next to the buy-all
            // button.
            GameObject buy = Click("Buy" + packs[i], page[i / 3], null);
            Localized("Pack" + packs[i], buy, "MoneyPack", amounts, "Money" + packs[i]);
            // money[i] matches packs[i] by position, so both arrays must keep the same order and
            // length.
            market.Products.Add(new Product { itemType = MarketManager.ItemTypes.money, moneyToAdd = money[i], buyButton = buy.GetComponent<Button>(), priceText = Label("Price" + packs[i], buy) });
        }
        GameObject buyAll = Click("BuyAllCars", page[1], ui.BuyAllCars);
        // A null target and method mean Localize skips its callback and shows the plain
        // translation.
        Localized("PackAllCars", buyAll, "UnlockAllCars", null, null);
        market.Products.Add(new Product { itemType = MarketManager.ItemTypes.unlockCars, buyButton = buyAll.GetComponent<Button>(), priceText = Label("PriceAllCars", buyAll) });

        ui.SettingsPanel = Make("SettingsPanel", canvas, false);
        Click("SettingsBack", ui.SettingsPanel, ui.Menu);
        SettingsPanel settings = ui.SettingsPanel.AddComponent<SettingsPanel>();
        settings.toggleMusic = Make("Music", ui.SettingsPanel).AddComponent<Toggle>();
        // The listeners ignore the new value; the toggles start on, and a handler runs only when
        // the value actually changes.
        settings.toggleMusic.onValueChanged.AddListener(on => settings.SetMusic());
        settings.toggleSfx = Make("Sfx", ui.SettingsPanel).AddComponent<Toggle>();
        settings.toggleSfx.onValueChanged.AddListener(on => settings.SetSfx());
        // Built with no options.
        settings.dropLanguages = Choice("Language", ui.SettingsPanel);
        // Option order sets each choice's index; Chase, Buttons and Low are index 0 and are
        // selected at start.
        settings.dropCameras = Choice("Camera", ui.SettingsPanel, "Chase", "Cockpit", "Top");
        settings.dropControl = Choice("Control", ui.SettingsPanel, "Buttons", "Tilt", "Wheel");
        settings.dropQuality = Choice("Quality", ui.SettingsPanel, "Low", "Medium", "High");

        // the showroom: a free car and two priced ones, shown one at a time
        GameObject showroom = Make("Showroom");
        // The arguments are price, turbo price, speed, brake and acceleration, so the Hatchback
        // costs 0 and the Supercar 150000 with a 30000 turbo.
        Transform[] cars =
        {
            Car("Hatchback", showroom, 0, 5000, 120, 60, 50),
            Car("Coupe", showroom, 25000, 10000, 180, 75, 70),
            Car("Supercar", showroom, 150000, 30000, 300, 90, 95),
        };
        // Targets is a non-public instance field of UIManager set by reflection; if it were
        // renamed, GetField would return null and SetValue would throw.
        typeof(UIManager).GetField("Targets", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(ui, cars);
    }

    static void Game()
    {
        // The prefabs root is inactive, so the two driver rigs below stay inactive in the
        // hierarchy.
        GameObject prefabs = Make("Prefabs", null, false);
        // The two rigs differ only in bone naming, mixamorig for the player and Bip01 for traffic;
        // each hand bone gets a HandPoser.
        GameObject playerDriver = Driver("PlayerDriver", prefabs, "mixamorig:RightHand", "mixamorig:LeftHand");
        GameObject aiDriver = Driver("AIDriver", prefabs, "Bip01 R Hand", "Bip01 L Hand");

        GameObject car = Make("PlayerCar");
        // Program's steer command finds the car by this tag.
        car.tag = "Player";
        car.AddComponent<RCC_CarControllerV3>();
        CarDriverIK playerIK = car.AddComponent<CarDriverIK>();
        playerIK.playerType = CarDriverIK.PlayerType.player;
        playerIK.driverPrefab = playerDriver;
        // The child names repeat the player rig's bone names, plus SteeringWheel and Driver.
        foreach (string child in new[] { "SteeringWheel", "Driver", "mixamorig:RightHand", "mixamorig:LeftHand", "mixamorig:RightFoot",
            "mixamorig:LeftFoot", "mixamorig:RightUpLeg", "mixamorig:LeftUpLeg", "mixamorig:Spine1" })
            Make(child, car);

        GameObject traffic = Make("TrafficCar");
        CarDriverIK aiIK = traffic.AddComponent<CarDriverIK>();
        aiIK.playerType = CarDriverIK.PlayerType.ai;
        aiIK.driverPrefab = aiDriver;
        traffic.AddComponent<TrafficCarDamageHorn>();
        // The traffic car's children use the Bip01 names and have no SteeringWheel.
        foreach (string child in new[] { "Driver", "Bip01 R Hand", "Bip01 L Hand", "Bip01 R Foot", "Bip01 L Foot", "Bip01 R Thigh", "Bip01 L Thigh" })
            Make(child, traffic);

        TSTrafficSpawner spawner = Make("TrafficSpawner").AddComponent<TSTrafficSpawner>();
        spawner.Amount = 20;
        spawner.totalAmountOfCars = 10;
        GameObject camera = Make("MainCamera");
        // Unity's Camera.main looks up the camera tagged MainCamera.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        DeviceControl device = Make("DeviceControl").AddComponent<DeviceControl>();
        device.closeThisObjectsOnLowerDevices.Add(Make("Trees"));
        device.closeThisObjectsOnLowerDevices.Add(Make("Clouds"));
        Make("Countdown").AddComponent<PlaySound>();
        Make("Wall").AddComponent<PlaySoundOnCollision>().sfxName = "Crash";
    }

    static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        // Parenting happens before SetActive; with a null parent the object stays at the scene
        // root.
        var obj = new GameObject(name);
        if (parent != null) obj.transform.parent = parent.transform;
        obj.SetActive(active);
        return obj;
    }

    static Text Label(string name, GameObject parent)
    {
        return Make(name, parent).AddComponent<Text>();
    }

    static GameObject Click(string name, GameObject parent, UnityAction onClick)
    {
        // Every button gets a ClickSound, and a null action adds no listener. The GameObject is
        // returned so callers can add children or fetch the Button.
        GameObject obj = Make(name, parent);
        Button button = obj.AddComponent<Button>();
        if (onClick != null) button.onClick.AddListener(onClick);
        obj.AddComponent<ClickSound>();
        return obj;
    }

    static void Localized(string name, GameObject parent, string term, MonoBehaviour target, string method)
    {
        // The label is a child of the given parent, and the Localize component goes on the label's
        // own object, next to its Text.
        Text text = Label(name, parent);
        I2.Loc.Localize localize = text.gameObject.AddComponent<I2.Loc.Localize>();
        localize.Term = term;
        localize.LocalizeCallBack.Target = target;
        localize.LocalizeCallBack.MethodName = method;
    }

    static Dropdown Choice(string name, GameObject parent, params string[] options)
    {
        Dropdown dropdown = Make(name, parent).AddComponent<Dropdown>();
        // Options keep the order given, so the first is index 0; the dropdown value starts at 0.
        foreach (string option in options) dropdown.options.Add(new Dropdown.OptionData { text = option });
        return dropdown;
    }

    static Transform Car(string name, GameObject showroom, int price, int turboPrice, float speed, float brake, float acceleration)
    {
        // Cars start inactive; the transform is returned for the Targets array.
        PlayerCar car = Make(name, showroom, false).AddComponent<PlayerCar>();
        car.Name = name;
        car.Price = price;
        car.TurboPrice = turboPrice;
        car.Speed = speed;
        car.Brake = brake;
        car.Acceleration = acceleration;
        return car.transform;
    }

    static GameObject Driver(string name, GameObject prefabs, string rightHand, string leftHand)
    {
        // The driver rig holds FullBodyBipedIK, with the two hand bones as its children.
        GameObject driver = Make(name, prefabs);
        driver.AddComponent<FullBodyBipedIK>();
        Make(rightHand, driver).AddComponent<HandPoser>();
        Make(leftHand, driver).AddComponent<HandPoser>();
        return driver;
    }
}
