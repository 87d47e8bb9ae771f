using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives the main menu. It shows one panel at a time and handles car browsing, car and turbo
/// purchases, and reward ads.
/// </summary>
public class UIManager : MonoBehaviour
{
    public bl_CameraOrbit Orbit;
    public bl_SceneLoader Loader;

    //UI panels
    public GameObject MenuPanel;
    public GameObject LevelsPanel;
    public GameObject CarSelectPanel;
    public GameObject MarketPanel;
    public GameObject SettingsPanel;
    public GameObject FortunaWheel;
    public GameObject FreeRewardPanel;
    public GameObject OpenAllCarsPanel;
    public GameObject Header;

    public GameObject DeviceLowPanel;

    //show player cash
    public List<Text> PlayerCashTexts;
    //car prices
    public Text CarPrice;
    public Text CarTurboPrice;
    //show bonus money count in panel
    public Text BonusMoneyCount;

    //show car informations in panel
    public Text textCarName;
    public Slider sliderCarSpeed;
    public Slider sliderCarBrake;
    public Slider sliderCarAccel;
 
    //buy button
    public GameObject BtnBuy;
    public GameObject BtnBuyTurbo;
    //select button
    public GameObject BtnSelect;

    //cars for selection
    [SerializeField]
    Transform[] Targets;
    //current car
    int CurrentTarget;
    
    //ui panels to control
    public enum Panel
    {
        Menu,
        Levels,
        CarSelect,
        Market,
        Settings
    }

    private void Awake()
    {
        // Registered in Awake so other objects can reach Scripts.uiManager from their own Start.
        Scripts.uiManager = this;
    }

    /// <summary>
    /// Static, so the count carries over while this scene is loaded again. The interstitial shows
    /// on every second Levels opening: the 1st no, the 2nd yes.
    /// </summary>
    static int adCount = 0;
    // Use this for initialization
    void Start()
    {
        if (Player.IsLowDevice())
        {
            DeviceLowPanel.SetActive(true);
        }
        //car count >0 then showing first car
        if (Targets.Length > 0)
            Targets[0].gameObject.SetActive(true);
        //setting up ui panel
        SelectPanel();
        //starting music
        Scripts.GetAudioManager().PlayMusic("BackgroundMusic", 0.8f);
        //setting up default settings
        Scripts.DefaultSettings();
    }

    //sets up the ui panel
    void SelectPanel(Panel defaultPanel = Panel.Menu)
    {
        ButtonClick();

        // The saved "Panel" key wins over the argument, which is used only when the key is
        // missing. This lets Start reopen the last panel after a scene load.
        Panel panel = (Panel)PlayerPrefs.GetInt("Panel", (int) defaultPanel);

        // The header is on by default. Only the Market and Settings cases hide it again.
        Header.SetActive(true);
        //disables everything
        MenuPanel.SetActive(false);
        LevelsPanel.SetActive(false);
        CarSelectPanel.SetActive(false);
        MarketPanel.SetActive(false);
        SettingsPanel.SetActive(false);
        FortunaWheel.SetActive(false);
        FreeRewardPanel.SetActive(false);
        OpenAllCarsPanel.SetActive(false);

        //updates player cash number
        UpdateTextValues();
        switch (panel)
        {
            //and enables the current one
            case Panel.Menu:
                MenuPanel.SetActive(true);
                break;

            case Panel.Levels:
                adCount++;
                if(adCount % 2 == 0)
                {
                    Scripts.adManager.ShowInterstitial();
                }
                LevelsPanel.SetActive(true);
                break;

            case Panel.CarSelect:
                // Targets may be empty. Without this guard, indexing Targets[CurrentTarget] would
                // throw.
                if (Targets.Length > 0)
                {
                    //turbo back button control
                    TurboControl();
                     
                    //takes car informations from car obj and sets texts
                    PlayerCar PC = Targets[CurrentTarget].GetComponent<PlayerCar>();
                    textCarName.text = PC.Name;
                    
                    sliderCarSpeed.value = PC.Speed;
                    sliderCarBrake.value = PC.Brake;
                    sliderCarAccel.value = PC.Acceleration;
                }

                CarSelectPanel.SetActive(true);
                break;
            //disabling header when market opens
            case Panel.Market:
                Header.SetActive(false);
                MarketPanel.SetActive(true);
                break;

            case Panel.Settings:
                Header.SetActive(false);
                SettingsPanel.SetActive(true);
                break;

            default:
                break;
        }

    }

    //updating money
    public void UpdateTextValues()
    {
        BonusMoneyCount.text = FortuneWheelManager.DailyUsageAmount.ToString();

        foreach (Text item in PlayerCashTexts)
        {
            // The same dot-separated cash string goes to every cash label.
            item.text = GenericFunctionsScript.AddSeparatorInInt(Player.Instance.Money, ".");
        }
    }

    //on click event of buttons declared below
    public void Menu()
    {
        PlayerPrefs.SetInt("Panel", (int)Panel.Menu);
        SelectPanel(Panel.Menu);
    }

    //sets level and loads car selection
    public void LevelSelect(int level)
    {
        PlayerPrefs.SetInt("level", level);
        // A level always starts in non-free mode; freeMode 1 comes only through CarSelection(1) or
        // practice.
        CarSelection(0);
    }

    //selecting car
    public void CarSelection(int freeMode)
    {
        PlayerPrefs.SetInt("freeMode", freeMode);
        // practice is reset to 0, so SelectTarget loads "Game" rather than "LevelPractice".
        PlayerPrefs.SetInt("practice", 0);
        PlayerPrefs.SetInt("Panel", (int)Panel.CarSelect);
        SelectPanel(Panel.CarSelect);
    }

    public void CarSelectionPractice()
    {
        // Practice forces free mode, and SelectTarget then loads "LevelPractice".
        PlayerPrefs.SetInt("freeMode", 1);
        PlayerPrefs.SetInt("practice", 1);
        PlayerPrefs.SetInt("Panel", (int)Panel.CarSelect);
        SelectPanel(Panel.CarSelect);
    }

    public void Levels()
    {
        PlayerPrefs.SetInt("Panel", (int)Panel.Levels);
        SelectPanel(Panel.Levels);
    }

    public void Market()
    {
        PlayerPrefs.SetInt("Panel", (int)Panel.Market);
        SelectPanel(Panel.Market);
    }

    public void Settings()
    {
        PlayerPrefs.SetInt("Panel", (int)Panel.Settings);
        SelectPanel(Panel.Settings);
    }

     
    //on selecting a car its sets the environment music and loads game scene
    public void SelectTarget()
    {
        Scripts.GetAudioManager().StopMusic("BackgroundMusic");
        // The car is saved as an index into Targets, so the order of Targets must match wherever
        // "selectedCar" is read.
        PlayerPrefs.SetInt("selectedCar", CurrentTarget);

        if (PlayerPrefs.GetInt("practice", 0) == 0)
            Loader.LoadLevel("Game");
        else
            Loader.LoadLevel("LevelPractice");
    }

    //changes car on clicks of next or back button
    public void ChangeTarget(bool next)
    {
        // Targets must not be empty, because % by a zero length throws. With 4 cars, next from 3
        // wraps to 0 and previous from 0 wraps to 3.
        ButtonClick();
        //goes to next car, returns to first car if current car is the last
        if (next) CurrentTarget = (CurrentTarget + 1) % Targets.Length;
        //goes to previous car
        else if (CurrentTarget > 0) CurrentTarget = (CurrentTarget - 1) % Targets.Length;
        //goes last car if its on first car
        else CurrentTarget = Targets.Length - 1;

        //deactivates cars
        foreach (var item in Targets)
        {
            item.gameObject.SetActive(false);
        }
        //shows the current car
        Targets[CurrentTarget].gameObject.SetActive(true);

        //target is the cars array element
        Orbit.SetTarget(Targets[CurrentTarget]);
        //turbo back button control
        TurboControl();

        //takes car informations from car obj and sets texts
        PlayerCar PC = Targets[CurrentTarget].GetComponent<PlayerCar>();
        textCarName.text = PC.Name;

        sliderCarSpeed.value = PC.Speed;
        sliderCarBrake.value = PC.Brake;
        sliderCarAccel.value = PC.Acceleration;

        //enables buy button if car is not owned and also has a price
        //checking if car price is not 0 and not bought
        if (PC.Price != 0 && !Player.Instance.Cars.Contains(PC.gameObject.name))
        {
            CarPrice.text = GenericFunctionsScript.AddSeparatorInInt(PC.Price, ".") + "$";
            BtnBuy.SetActive(true);
            BtnSelect.SetActive(false);
        }
        //if price is 0 or bought deactivating buy button and activating select button
        else
        {
            BtnBuy.SetActive(false);
            BtnSelect.SetActive(true);
        }
        //if this player bought all car unlock all cars option then deactivating buy button
        if (Player.Instance.UnlockedAllCars == true)
        {
            BtnBuy.SetActive(false);
            BtnSelect.SetActive(true);
        }
    }

    //buy car on click action
    public void BuyCar()
    {
        //getting current car info
        PlayerCar PC = Targets[CurrentTarget].GetComponent<PlayerCar>();
        //checking player money
        if (Player.Instance.Money >= PC.Price)
        {
            //buying action if player has enough money
            Player.AddMoney(-PC.Price);
            UpdateTextValues();
            Scripts.GetAudioManager().PlaySFX("GameCoinCollect");
            //adding car on list
            Player.AddPlayerCar(PC.gameObject.name);
            //switching buy-select side
            BtnBuy.SetActive(false);
            BtnSelect.SetActive(true);
        }
        else
        {
            //if player doesnt have enough money
            Scripts.GetAudioManager().PlaySFX("NoCoin");
        }
    }

    //turns off buy turbo button if player owns turbo of current car and opposite
    public void TurboControl()
    {
        PlayerCar PC = Targets[CurrentTarget].GetComponent<PlayerCar>();
        if (!Player.Instance.CarsHasTurbo.Contains(PC.gameObject.name))
        {
            //enables buy turbo button and sets price text
            BtnBuyTurbo.SetActive(true);
            CarTurboPrice.text = GenericFunctionsScript.AddSeparatorInInt(PC.TurboPrice, ".") + "$";
        }
        else
        {
            //deactivating buy turbo button when player owns turbo
            BtnBuyTurbo.SetActive(false);
        }

        //if this player bought all car unlock all cars option then deactivating buy button
        if (Player.Instance.UnlockedAllCars == true)
        {
            BtnBuyTurbo.SetActive(false);
        }
    }

    //after turbo purchase control
    public void BuyTurbo()
    {
        PlayerCar PC = Targets[CurrentTarget].GetComponent<PlayerCar>();
        //if player has enough money and own the car
        if (Player.Instance.Money >= PC.TurboPrice && Player.Instance.Cars.Contains(PC.gameObject.name) ||
            //or player has money and car is default car for that level in quest
            Player.Instance.Money >= PC.TurboPrice && PC.Price == 0)
        {
            //buy turbo action
            Player.AddMoney(-PC.TurboPrice);
            UpdateTextValues();
            Scripts.GetAudioManager().PlaySFX("GameCoinCollect");

            Player.AddPlayerTurboCar(PC.gameObject.name);
            BtnBuyTurbo.SetActive(false);
        }
        else
        {
            //if player doesnt have enough money
            Scripts.GetAudioManager().PlaySFX("NoCoin");
        }
    }

    //opens fortunawheel panel
    public void OpenFortunaWheel()
    {
        ButtonClick();
        //lower music
        Scripts.GetAudioManager().SetMusicVolume("BackgroundMusic", 0.1f);
        FortunaWheel.SetActive(true);
    }

    //closes fortunawheel panel
    public void CloseFortunaWheel()
    {
        ButtonClick();
        //default music
        Scripts.GetAudioManager().SetMusicVolume("BackgroundMusic", 0.8f);
        FortunaWheel.SetActive(false);
    }

    //freereward onclick invoke
    public void OpenFreeReward()
    {
        // The method is named by string, so renaming InvokeFreeReward breaks this call without a
        // compile error.
        Invoke("InvokeFreeReward", 2f);
    }

    //closes fortunawheel panel, and turns on freereward panel
    void InvokeFreeReward()
    {
        ButtonClick();
        // Closing the wheel resets music to 0.8, so the volume is lowered again below for the
        // reward panel.
        CloseFortunaWheel();
        //lower music
        Scripts.GetAudioManager().SetMusicVolume("BackgroundMusic", 0.1f);
        //turns on freereward panel
        FreeRewardPanel.SetActive(true);
    }

    //closes freereward panel
    public void CloseFreeReward()
    {
        ButtonClick();
        //default music
        Scripts.GetAudioManager().SetMusicVolume("BackgroundMusic", 0.8f);
        FreeRewardPanel.SetActive(false);
    }

    public void OpenUrl(string url)
    {
        Application.OpenURL(url);
    }

    //watchvideo on click get money
    public void WatchVideo()
    {
        //open ad
        FindObjectOfType<AdManager>().ShowUnityAdAndEarn(delegate
        {
            // The reward is granted only inside the ad completion callback.
            Player.AddMoney(500);
            UpdateTextValues();
            Scripts.GetAudioManager().PlaySFX("CoinSound");
        });
    }

    //opens ad video then adds wheel
    public void WatchVideoEarnWheel()
    {
        FindObjectOfType<AdManager>().ShowUnityAdAndEarn(delegate
        {
            // An extra wheel use is added, then the reward panel closes and the wheel opens with
            // the new count shown.
            FortuneWheelManager.DailyUsageAmount++;
            UpdateTextValues();
            CloseFreeReward();
            OpenFortunaWheel();
        });
    }

    //on click buy all cars option
    public void BuyAllCars()
    {
        ButtonClick();
    }

    //on click restore purchase
    public void RestoreCars()
    {
        ButtonClick();
    }

    //on every onclick event it plays button click sound
    public void ButtonClick()
    {
        Scripts.GetAudioManager().PlaySFX("ButtonClick");
    }

    //on click leaderboard button
    public void BestScores()
    {
        Scripts.adManager.OpenLeaderBoard();
    }

}
