using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SettingsPanel : MonoBehaviour
{
    //toggles
    public Toggle toggleMusic;
    public Toggle toggleSfx;

    public Dropdown dropLanguages; 
    public Dropdown dropCameras;
    public Dropdown dropControl;
    public Dropdown dropQuality;

    /// <summary>
    /// Every dropdown value is set before its listener is added. Setting the value here therefore
    /// does not write PlayerPrefs back or switch the language again.
    /// </summary>
    void Awake()
    {
        //sets the toggles 
        toggleMusic.isOn = Player.Instance.MusicStatus;
        toggleSfx.isOn   = Player.Instance.SfxStatus;

        //languages
        //first creating the dropdown options
        List<Dropdown.OptionData> languageOptions = new List<Dropdown.OptionData>();
        //clear the dropdown
        dropLanguages.ClearOptions();
        //get available languages
        List<string> languageList = I2.Loc.LocalizationManager.Sources[0].GetLanguages();
        //sets the language list
        foreach (string s in languageList)
        {
            languageOptions.Add(new Dropdown.OptionData { text = s });
        }
        dropLanguages.AddOptions(languageOptions);
        //assigns current language to value
        int index = languageList.IndexOf(I2.Loc.LocalizationManager.CurrentLanguage);
        dropLanguages.value = index;
        //setting listeners for changing system language
        dropLanguages.onValueChanged.AddListener(delegate (int i) {
            // i indexes languageList directly, because the options were built from it in the same
            // order.
            Debug.Log(languageList[i] + " selected");
            I2.Loc.LocalizationManager.CurrentLanguage = languageList[i];
        });

        //cameras
        //gets the camera setting and sets the dropdown
        int cameraSetting = PlayerPrefs.GetInt("Camera", 0);
        dropCameras.value = cameraSetting;
        //changes camera on setting change
        dropCameras.onValueChanged.AddListener(delegate (int i) {
            PlayerPrefs.SetInt("Camera", i);
        });

        //controls
        //gets the control setting and sets the dropdown
        int controlSetting = PlayerPrefs.GetInt("Control", 0);
        dropControl.value = controlSetting;
        //sets control on setting change
        dropControl.onValueChanged.AddListener(delegate (int i) {
            PlayerPrefs.SetInt("Control", i);
        });

        //quality
        //gets the quality setting and sets the dropdown
        int qualitySetting = PlayerPrefs.GetInt("Quality", 0);
        // QualitySettings changes only when a new selection is made. Here the dropdown only shows
        // the saved level.
        dropQuality.value = qualitySetting;
        //sets quality on setting change
        dropQuality.onValueChanged.AddListener(delegate(int i) {
            Debug.Log(i + " quality selected");
            PlayerPrefs.SetInt("Quality", i);
            QualitySettings.SetQualityLevel(i);
        });

        //music and sfx has a toggle so we doesnt need to change it with dropdown
    }

    //music on click
    public void SetMusic()
    {
        // A toggle that is on means audible, so mute receives the negation. The saved status keeps
        // the toggle's own value.
        Scripts.GetAudioManager().PlaySFX("ButtonClick");

        //mutes music
        Scripts.GetAudioManager().MuteMusic(!toggleMusic.isOn);
        //sets music status on pp
        Player.SetMusicStatus(toggleMusic.isOn);
    }


    //sfx on click
    public void SetSfx()
    {
        Scripts.GetAudioManager().PlaySFX("ButtonClick");

        //mutes sfx
        Scripts.GetAudioManager().MuteSFX(!toggleSfx.isOn);
        //sets sfx status on pp
        Player.SetSfxStatus(toggleSfx.isOn);
    }
}
