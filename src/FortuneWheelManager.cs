using UnityEngine;

public class FortuneWheelManager
{
    //bonus spins count, kept in PlayerPrefs
    public static int DailyUsageAmount
    {
        get { return PlayerPrefs.GetInt("DailyUsageAmount"); }
        set { PlayerPrefs.SetInt("DailyUsageAmount", value); }
    }
}
