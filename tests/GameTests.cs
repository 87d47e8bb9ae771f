/*
 * Drives the game through xUnit tests the way the host program does. Each test gets a fresh engine
 * from the constructor, seeds PlayerPrefs, starts the menu or loads a scene, and sends player
 * commands through Program.Command. It then checks what was printed, which objects are active and
 * what was saved. Console output is captured, so sounds, ads, scene loads and popups are asserted
 * as printed lines. All tests share the engine's static state, so the assembly turns parallel test
 * runs off.
 */
using System;
using System.IO;
using System.Linq;
using I2.Loc;
using RootMotion.FinalIK;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test runs the game as the program does: its scenes, the player's commands and frames.
public class GameTests
{
    /// <summary>
    /// Holds everything written to the console. Do clears it, so output.ToString() outside Do
    /// returns everything since the last Do or since the constructor.
    /// </summary>
    readonly StringWriter output = new StringWriter();

    /// <summary>
    /// xUnit builds a new instance for each test, so this runs before every test. Engine.Reset
    /// empties the objects, pending Invokes and PlayerPrefs, and restores fog and the Linux
    /// platform. A new store client also drops any products marked paid by an earlier test.
    /// </summary>
    public GameTests()
    {
        Engine.Reset();
        UM_InAppPurchaseManager.Client = new UM_InAppPurchaseManager();
        LocalizationManager.CurrentLanguage = "English";
        Console.SetOut(output);
        Scenes.Register();
    }

    /// <summary>
    /// The quality is saved before the program starts. Tests use Menu(0) where the low-device panel
    /// is expected and the default 1 where it is not.
    /// </summary>
    static void Menu(int quality = 1)
    {
        PlayerPrefs.SetInt("Quality", quality);
        Program.Start();
    }

    /// <summary>
    /// LoadScene runs Awake and OnEnable on the new objects. The single Step then runs their Start,
    /// which they need before assertions.
    /// </summary>
    static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Engine.Step();
    }

    // Runs the commands and returns what they printed.
    string Do(params string[] commands)
    {
        output.GetStringBuilder().Clear();
        foreach (string command in commands) Program.Command(command);
        return output.ToString();
    }

    /// <summary>
    /// GameObject.Find sees only objects active in the hierarchy. A hidden or missing name
    /// therefore throws here rather than returning null.
    /// </summary>
    static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();
    static string TextOf(string name) => Get<Text>(name).text;
    /// <summary>
    /// True only for an object that exists and is active in the hierarchy, so "shown" means active,
    /// not merely created.
    /// </summary>
    static bool Shown(string name) => GameObject.Find(name) != null;
    /// <summary>
    /// Enumerating a Transform yields only its direct children. First throws if no child has that
    /// name.
    /// </summary>
    static Transform Child(GameObject obj, string name) => obj.transform.Cast<Transform>().First(t => t.gameObject.name == name);
    /// <summary>
    /// Keys never saved read as 0.
    /// </summary>
    static int[] Saved(params string[] keys) => keys.Select(key => PlayerPrefs.GetInt(key)).ToArray();
    /// <summary>
    /// Only active objects are listed. The order follows the objects' creation order, which the
    /// array assertions depend on.
    /// </summary>
    static string[] Panels() => UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject.name).Where(n => n.EndsWith("Panel")).ToArray();

    [Fact]
    public void MenuStartPlaysMusicReopensTheSavedPanelAndShowsTheMoney()
    {
        // 1500000 is expected as "1.500.000" in the header, and the level panel saved in "Panel"
        // is reopened.
        PlayerPrefs.SetInt("Money", 1500000);
        PlayerPrefs.SetInt("Panel", (int)UIManager.Panel.Levels);
        FortuneWheelManager.DailyUsageAmount = 3;
        Menu(0);
        Assert.Contains("plays BackgroundMusic looped", output.ToString());
        Assert.Equal(new[] { "HeaderPanel", "LevelsPanel", "DeviceLowPanel" }, Panels());
        Assert.Equal("1.500.000", TextOf("HeaderCash"));
        Assert.Equal("3", TextOf("BonusMoneyCount"));

        // Reloading the menu with quality 1 must leave the low-device panel inactive.
        PlayerPrefs.SetInt("Quality", 1);
        Load("MainMenu");
        Assert.False(Scripts.uiManager.DeviceLowPanel.activeSelf);
    }

    [Fact]
    public void PanelButtonsShowTheirPanelAndEverySecondLevelsVisitAnAd()
    {
        Menu();
        Do("click Market");
        Assert.Equal(new[] { "MarketPanel" }, Panels());
        Do("click MarketBack", "click Settings");
        Assert.Equal(new[] { "SettingsPanel" }, Panels());
        Do("click SettingsBack");
        Assert.Equal(new[] { "HeaderPanel", "MenuPanel" }, Panels());
        // Two visits to Levels give exactly one ad line, so only every second visit shows an
        // interstitial.
        string said = Do("click Levels", "click Menu", "click Levels");
        Assert.Equal(new[] { "HeaderPanel", "LevelsPanel" }, Panels());
        Assert.Single(said.Split('\n'), line => line == "[ad] interstitial shown");
    }

    [Fact]
    public void LevelFreeModeAndPracticeAreSavedAndOpenTheShowroom()
    {
        Menu();
        Do("click Levels", "click Level2");
        // Choosing level 2 saves level 2 and clears both the free-mode and practice flags.
        Assert.Equal(new[] { 2, 0, 0 }, Saved("level", "freeMode", "practice"));
        Assert.Equal(new[] { "HeaderPanel", "CarSelectPanel" }, Panels());
        Assert.Equal("Hatchback", TextOf("CarName"));
        Assert.Equal(new[] { 120f, 60f, 50f }, new[] { "CarSpeed", "CarBrake", "CarAccel" }.Select(s => Get<Slider>(s).value));
        Do("click Menu", "click Practice");
        Assert.Equal(new[] { 1, 1 }, Saved("freeMode", "practice"));
        Do("click Menu", "click FreeMode");
        Assert.Equal(new[] { 1, 0 }, Saved("freeMode", "practice"));
    }

    [Fact]
    public void ChangeTargetWrapsAndOffersBuyOrSelect()
    {
        // Owning Supercar fixes the trace. Hatchback, Next gives Coupe (not owned, BuyCar), Next
        // gives Supercar (owned, Select). Next wraps to Hatchback and Prev wraps back to Supercar.
        Player.AddPlayerCar("Supercar");
        Menu();
        Do("click FreeMode", "click Next");
        Assert.Equal("Coupe", TextOf("CarName"));
        Assert.Equal("25.000$", TextOf("CarPrice"));
        Assert.True(Shown("Coupe") && !Shown("Hatchback"));
        Assert.True(Shown("BuyCar") && !Shown("Select"));
        Do("click Next");
        Assert.True(Shown("Select") && !Shown("BuyCar"));
        Do("click Next");
        Assert.Equal("Hatchback", TextOf("CarName"));
        Assert.True(Shown("Select") && !Shown("BuyCar"));
        Do("click Prev");
        Assert.Equal("Supercar", TextOf("CarName"));
        // Once all cars are unlocked, Coupe is reached again with Prev and offers Select instead
        // of BuyCar.
        Player.SetUnlockAllCars(true);
        Do("click Prev");
        Assert.True(Shown("Select") && !Shown("BuyCar"));
    }

    [Fact]
    public void BuyCarSpendsTheMoneyOrPlaysNoCoin()
    {
        PlayerPrefs.SetInt("Money", 30000);
        Menu();
        // 30000 minus Coupe's 25000 leaves 5000. Supercar then costs more than 5000, so buying
        // plays NoCoin and leaves the money and car list unchanged.
        Assert.Contains("plays GameCoinCollect", Do("click FreeMode", "click Next", "click BuyCar"));
        Assert.Equal(5000, Player.Instance.Money);
        Assert.Contains("Coupe", Player.Instance.Cars);
        Assert.Equal("5.000", TextOf("HeaderCash"));
        Assert.True(Shown("Select") && !Shown("BuyCar"));
        Assert.Contains("plays NoCoin", Do("click Next", "click BuyCar"));
        Assert.Equal(5000, Player.Instance.Money);
        Assert.DoesNotContain("Supercar", Player.Instance.Cars);
    }

    [Fact]
    public void TurboIsSoldOnlyForAnOwnedOrFreeCar()
    {
        PlayerPrefs.SetInt("Money", 20000);
        Menu();
        // Hatchback's turbo takes 5000: 20000 becomes 15000.
        Do("click FreeMode", "click BuyTurbo");
        Assert.Equal(15000, Player.Instance.Money);
        Assert.Contains("Hatchback", Player.Instance.CarsHasTurbo);
        Assert.False(Shown("BuyTurbo"));
        // 15000 would cover Coupe's 10000 turbo, so the NoCoin here comes from not owning Coupe,
        // not from the money.
        Assert.Contains("plays NoCoin", Do("click Next", "click BuyTurbo"));
        Assert.Equal("10.000$", TextOf("CarTurboPrice"));
        Assert.Equal(15000, Player.Instance.Money);
        Player.SetUnlockAllCars(true);
        Do("click Next");
        Assert.False(Shown("BuyTurbo"));
    }

    [Fact]
    public void SelectTargetStopsTheMusicSavesTheCarAndLoadsTheLevel()
    {
        Player.AddPlayerCar("Coupe");
        Menu();
        string said = Do("click FreeMode", "click Next", "click Select");
        Assert.Contains("stops BackgroundMusic", said);
        Assert.Contains("[scene] Game", said);
        // Coupe is saved as 1, one after Hatchback in the car order.
        Assert.Equal(1, PlayerPrefs.GetInt("selectedCar"));
        Assert.True(Shown("PlayerCar"));
        Load("MainMenu");
        // The same Select in practice mode loads LevelPractice instead of Game.
        Assert.Contains("[scene] LevelPractice", Do("click Menu", "click Practice", "click Select"));
    }

    [Fact]
    public void FortuneWheelAndFreeRewardLowerTheMusicWhileOpen()
    {
        Menu();
        AudioSource music = Scripts.GetAudioManager().GetComponent<AudioSource>();
        Do("click OpenFortunaWheel");
        Assert.True(Shown("FortunaWheelPanel"));
        // The music drops to 0.1 while the wheel is open and returns to 0.8 when it closes.
        Assert.Equal(0.1f, music.volume);
        Do("click CloseFortunaWheel");
        Assert.False(Shown("FortunaWheelPanel"));
        Assert.Equal(0.8f, music.volume);
        // After a spin, the free reward is still hidden after 1.9 seconds of frames and appears by
        // 2 seconds, replacing the wheel.
        Do("click OpenFortunaWheel", "click Spin", "wait 1.9");
        Assert.False(Shown("FreeRewardPanel"));
        Do("wait 0.1");
        Assert.True(Shown("FreeRewardPanel") && !Shown("FortunaWheelPanel"));
        Assert.Equal(0.1f, music.volume);
        Do("click CloseFreeReward");
        Assert.False(Shown("FreeRewardPanel"));
        Assert.Equal(0.8f, music.volume);
    }

    [Fact]
    public void WatchedVideosGiveMoneyOrABonusSpin()
    {
        Menu();
        // Watching the video gives 500, shown in the header at once.
        Assert.Contains("plays CoinSound", Do("click WatchVideo"));
        Assert.Equal(500, Player.Instance.Money);
        Assert.Equal("500", TextOf("HeaderCash"));
        // The video on the reward panel adds one wheel use and goes back to the wheel instead of
        // paying out.
        Do("click OpenFortunaWheel", "click Spin", "wait 2", "click WatchVideoEarnWheel");
        Assert.Equal(1, FortuneWheelManager.DailyUsageAmount);
        Assert.Equal("1", TextOf("BonusMoneyCount"));
        Assert.True(Shown("FortunaWheelPanel") && !Shown("FreeRewardPanel"));
    }

    [Fact]
    public void MarketBuysOnlyWhatTheStoreReportsPaid()
    {
        // With the store offline, the market reports Failed on opening. A direct BuyAction reports
        // the connection problem; the Buy button is not clicked here.
        UM_InAppPurchaseManager.Client.offline = true;
        Menu();
        Do("click Market");
        Assert.Equal("Failed", TextOf("MarketInfo"));
        UnityEngine.Object.FindObjectOfType<MarketManager>().BuyAction("money_100k");
        Assert.Equal("Internet Connection Problem", TextOf("MarketInfo"));

        // A fresh, connected client needs a reload of the menu before the market shows Connected
        // and prices.
        UM_InAppPurchaseManager.Client = new UM_InAppPurchaseManager();
        Load("MainMenu");
        Assert.Equal("Connected", TextOf("MarketInfo"));
        Assert.Equal("$0.99", TextOf("Price100k"));
        Do("click Buy100k");
        // On the default Linux platform the Restore button stays hidden.
        Assert.False(Shown("Restore"));
        // A product not marked paid fails and gives no money. Once marked paid, the same click
        // adds 100000.
        Assert.Equal("Product money_100k purchase Failed", TextOf("MarketInfo"));
        Assert.Equal(0, Player.Instance.Money);
        UM_InAppPurchaseManager.Client.paid.Add("money_100k");
        Do("click Buy100k");
        Assert.Equal(100000, Player.Instance.Money);
        UM_InAppPurchaseManager.Client.paid.Add("unlock_all_cars");
        Do("click NextPage", "click BuyAllCars");
        Assert.Equal("Products are restored", TextOf("MarketInfo"));
        Assert.True(Player.Instance.UnlockedAllCars);
    }

    [Fact]
    public void RestoreOnIPhoneBuysWhatWasPaidFor()
    {
        // Setting the platform before Menu makes the market show Restore. Restoring reports each
        // paid product in popups and applies it.
        Application.platform = RuntimePlatform.IPhonePlayer;
        UM_InAppPurchaseManager.Client.paid.Add("unlock_all_cars");
        Menu();
        string said = Do("click Market", "click Restore");
        Assert.Contains("[popup] Store Kit Response: product unlock_all_cars state: Restored", said);
        Assert.Contains("[popup] Success: Restore Completed", said);
        Assert.True(Player.Instance.UnlockedAllCars);
    }

    [Fact]
    public void MarketPagesStopAtTheEndsAndResetWhenReopened()
    {
        Menu();
        Do("click Market");
        Assert.True(Shown("Page1") && !Shown("Page2") && !Shown("PrevPage"));
        Do("click NextPage");
        Assert.True(Shown("Page2") && !Shown("Page1") && !Shown("NextPage"));
        // NextPage is hidden on the last page and a click would only report "nothing active". The
        // button method is called directly to show that it stays on Page2.
        UnityEngine.Object.FindObjectOfType<MarketPanel>().BtnNext();
        Assert.True(Shown("Page2"));
        Do("click PrevPage");
        Assert.True(Shown("Page1") && Shown("NextPage") && !Shown("PrevPage"));
        UnityEngine.Object.FindObjectOfType<MarketPanel>().BtnPrev();
        Assert.True(Shown("Page1"));
        // Leaving and reopening the market starts again at Page1.
        Do("click NextPage", "click MarketBack", "click Market");
        Assert.True(Shown("Page1") && !Shown("Page2"));
    }

    [Fact]
    public void SettingsShowTheSavedValuesAndApplyChoices()
    {
        // Saved Camera 1, music off and quality 2 must appear in the settings: dropdowns 0, 1, 0,
        // 2 and the Music toggle off.
        PlayerPrefs.SetInt("Camera", 1);
        Player.SetMusicStatus(false);
        Menu(2);
        Do("click Settings");
        Assert.False(Get<Toggle>("Music").isOn);
        Assert.True(Get<Toggle>("Sfx").isOn);
        Assert.Equal(new[] { "English", "Spanish" }, Get<Dropdown>("Language").options.Select(o => o.text));
        Assert.Equal(new[] { 0, 1, 0, 2 }, new[] { "Language", "Camera", "Control", "Quality" }.Select(d => Get<Dropdown>(d).value));
        Assert.Contains("[quality] level 0", Do("select Language 1", "select Camera 2", "select Control 1", "select Quality 0"));
        Assert.Equal("Spanish", LocalizationManager.CurrentLanguage);
        Assert.Equal(new[] { 2, 1, 0 }, Saved("Camera", "Control", "Quality"));
        // Clicking toggles both: music turns on and unmutes, and sfx turns off. The back button's
        // click sound therefore plays muted.
        Do("click Music", "click Sfx");
        Assert.False(Scripts.GetAudioManager().GetComponent<AudioSource>().mute);
        Assert.Contains("plays ButtonClick once (muted)", Do("click SettingsBack"));
        Assert.True(Player.Instance.MusicStatus);
        Assert.False(Player.Instance.SfxStatus);
    }

    [Fact]
    public void LocalizedTextsShowTheirAmountInEachLanguage()
    {
        Menu();
        Assert.Equal("Watch a video and earn 500$", TextOf("WatchVideoText"));
        // Changing the language updates the text without reloading the menu.
        LocalizationManager.CurrentLanguage = "Spanish";
        Assert.Equal("Mira un video y gana 500$", TextOf("WatchVideoText"));
        Do("click Market");
        Assert.Equal("250.000 monedas", TextOf("Pack250k"));
        ParamaterLocalization amounts = UnityEngine.Object.FindObjectOfType<ParamaterLocalization>();
        // Each call formats its amount into MainTranslation. "{0} / " becomes "750.000 / ",
        // appending "{0}" gives "750.000 / {0}", and the second call fills in "1.000.000".
        Localize.MainTranslation = "{0} / ";
        amounts.Money750k();
        Localize.MainTranslation += "{0}";
        amounts.Money1m();
        Assert.Equal("750.000 / 1.000.000", Localize.MainTranslation);
    }

    [Fact]
    public void ClickSoundPlaysOnAClick()
    {
        Menu();
        string said = Do("click BestScores");
        // The click sound comes from the clicked button's own AudioSource, named in the line.
        Assert.Contains("[audio BestScores] plays ButtonClick once", said);
        Assert.Contains("[ad] leaderboard opened", said);
    }

    [Fact]
    public void GameSoundsPlayOnEventsCollisionsAndPlayerHits()
    {
        Load("Game");
        Assert.Contains("plays GoNumbers once", Do("event Countdown PlaySoundGoNumbers"));
        Assert.Contains("plays Go once", Do("event Countdown PlaySoundGo"));
        Assert.Contains("plays Crash once", Do("hit Wall TrafficCar"));
        // This only clears the buffer, so the direct SendMessage below is read from output.
        Do();
        // A Collision2D with no gameObject set still plays the crash sound.
        GameObject.Find("Wall").SendMessage("OnCollisionEnter2D", new Collision2D());
        Assert.Contains("plays Crash once", output.ToString());
        // A traffic car hitting the wall gives no horn. Hitting the player gives CarHorn1 or
        // CarHorn2.
        Assert.DoesNotContain("CarHorn", Do("hit TrafficCar Wall"));
        Assert.Matches("plays CarHorn[12] once", Do("hit TrafficCar PlayerCar"));
    }

    [Fact]
    public void DriversGetTheirRigTargetsAndTheWheelTurnsWithSteering()
    {
        // Quality 1 spawns drivers as "(Clone)" children of each car's Driver object, with IK
        // targets and hand poses taken from the car's own bones.
        PlayerPrefs.SetInt("Quality", 1);
        Load("Game");
        GameObject car = GameObject.Find("PlayerCar"), traffic = GameObject.Find("TrafficCar");
        FullBodyBipedIK ik = Child(Child(car, "Driver").gameObject, "PlayerDriver(Clone)").GetComponent<FullBodyBipedIK>();
        FullBodyBipedIK aiIK = Child(Child(traffic, "Driver").gameObject, "AIDriver(Clone)").GetComponent<FullBodyBipedIK>();
        Assert.Same(Child(car, "mixamorig:RightHand"), ik.solver.rightHandEffector.target);
        Assert.Same(Child(car, "mixamorig:Spine1"), ik.solver.bodyEffector.target);
        Assert.Equal(1f, ik.solver.bodyEffector.positionWeight);
        Assert.Same(Child(car, "mixamorig:LeftHand"), Child(ik.gameObject, "mixamorig:LeftHand").GetComponent<HandPoser>().poseRoot);
        Assert.Same(Child(traffic, "Bip01 L Thigh"), aiIK.solver.leftThighEffector.target);
        Assert.Same(Child(traffic, "Bip01 R Hand"), Child(aiIK.gameObject, "Bip01 R Hand").GetComponent<HandPoser>().poseRoot);
        // The AI driver's body effector gets no target.
        Assert.Null(aiIK.solver.bodyEffector.target);

        Transform wheel = Child(car, "SteeringWheel");
        // One second at full steer turns the wheel to -45 on z. Right after steering back to 0 it
        // reads -44, so it returns gradually rather than jumping.
        Do("steer 1", "wait 1");
        Assert.Equal(-45f, wheel.localEulerAngles.z);
        Do("steer 0");
        Assert.Equal(-44f, wheel.localEulerAngles.z);
        // Switching the direction moves the rotation to the x axis. After steering back to 0 and a
        // second of frames, it settles at 0.
        car.GetComponent<CarDriverIK>().direction = CarDriverIK.SteerDirection.x;
        Do("steer 1");
        Assert.Equal(-45f, wheel.localEulerAngles.x);
        Do("steer -0.5", "steer 0", "wait 1");
        Assert.Equal(0f, wheel.localEulerAngles.x);

        // Quality 0 spawns no driver at all.
        PlayerPrefs.SetInt("Quality", 0);
        Load("Game");
        Assert.Equal(0, Child(GameObject.Find("PlayerCar"), "Driver").childCount);
    }

    [Fact]
    public void DeviceControlLowersTheGameOnLowDevicesOnly()
    {
        // The reset leaves Quality unsaved, which reads as 0, so the first load is lowered.
        Load("Game");
        AssertLowered(true);
        // Fog is static and outlives the scene load, so it is restored by hand before the
        // normal-quality load.
        RenderSettings.fog = true;
        PlayerPrefs.SetInt("Quality", 1);
        Load("Game");
        AssertLowered(false);

        GameObject test = new GameObject("LowDeviceTest");
        // The object is inactive when the script is added, so its Awake and OnEnable wait for
        // SetActive(true). This leaves time to set lowDeviceTest and the object list, and the test
        // then lowers the game despite quality 1.
        test.SetActive(false);
        DeviceControl control = test.AddComponent<DeviceControl>();
        control.lowDeviceTest = true;
        control.closeThisObjectsOnLowerDevices.Add(GameObject.Find("Trees"));
        control.closeThisObjectsOnLowerDevices.Add(GameObject.Find("Clouds"));
        test.SetActive(true);
        AssertLowered(true);
    }

    static void AssertLowered(bool lowered)
    {
        // Lowered means Trees and Clouds hidden, fog off, traffic 5 and 3 instead of 20 and 10,
        // and a far clip of 250 instead of 1000.
        Assert.Equal(lowered, !Shown("Trees") && !Shown("Clouds"));
        Assert.Equal(!lowered, RenderSettings.fog);
        Assert.Equal(lowered ? new[] { 5, 3 } : new[] { 20, 10 }, new[] { Get<TSTrafficSpawner>("TrafficSpawner").Amount, Get<TSTrafficSpawner>("TrafficSpawner").totalAmountOfCars });
        Assert.Equal(lowered ? 250 : 1000, Get<Camera>("MainCamera").farClipPlane);
    }

    [Fact]
    public void LoadingSceneLoadsTheMenu()
    {
        // The loading screen is active right after the load. One Step is enough for it to replace
        // itself with the menu.
        SceneManager.LoadScene("Loading");
        Assert.True(Shown("Loading"));
        Engine.Step();
        Assert.False(Shown("Loading"));
        Assert.True(Shown("UIManager"));
    }

    [Fact]
    public void SeparatorsGroupDigitsInThrees()
    {
        Assert.Equal("1.500.000", GenericFunctionsScript.AddSeparatorInInt(1500000, "."));
        // The sign stays in front of the grouped digits, and 0 gives "0".
        Assert.Equal("-2.500", GenericFunctionsScript.AddSeparatorInInt(-2500, "."));
        Assert.Equal("0", GenericFunctionsScript.AddSeparatorInInt(0, "."));
    }

    [Fact]
    public void HostSaysWhatItCannotDo()
    {
        Menu();
        Assert.Equal("unknown command: fly\n", Do("fly"));
        // Select exists in the menu but is inactive, and Find sees only active objects, so the
        // host reports it as missing.
        Assert.Equal("nothing active named Select\n", Do("click Select"));
        Assert.Equal("not a number: wait soon\n", Do("wait soon"));
    }
}
