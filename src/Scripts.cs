using UnityEngine;

//shared access to the game's managers
public static class Scripts
{
    public static UIManager uiManager;
    public static AdManager adManager;
    static AudioManager audioManager;

    //the one audio manager, made on first use and kept across scene loads
    public static AudioManager GetAudioManager()
    {
        if (audioManager == null)
        {
            GameObject obj = new GameObject("AudioManager");
            Object.DontDestroyOnLoad(obj);
            audioManager = obj.AddComponent<AudioManager>();
        }
        return audioManager;
    }

    //applies the saved settings when the menu starts
    public static void DefaultSettings()
    {
        GetAudioManager().MuteMusic(!Player.Instance.MusicStatus);
        GetAudioManager().MuteSFX(!Player.Instance.SfxStatus);
        QualitySettings.SetQualityLevel(PlayerPrefs.GetInt("Quality"));
    }
}
