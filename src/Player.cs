/*
 * Reads and writes the profile straight through PlayerPrefs on every access, with nothing cached
 * in the instance. The static setters write through the same keys that the Instance getters read,
 * and car lists are stored as one comma-joined string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

//the saved player profile, kept in PlayerPrefs
public class Player
{
    public static readonly Player Instance = new Player();

    /// <summary>
    /// A missing key reads as 0.
    /// </summary>
    public int Money { get { return PlayerPrefs.GetInt("Money"); } }
    //names of owned cars and of cars with turbo
    public List<string> Cars { get { return GetList("Cars"); } }
    public List<string> CarsHasTurbo { get { return GetList("CarsHasTurbo"); } }
    public bool UnlockedAllCars { get { return PlayerPrefs.GetInt("UnlockedAllCars") == 1; } }
    //music and sfx are on until turned off
    public bool MusicStatus { get { return PlayerPrefs.GetInt("MusicStatus", 1) == 1; } }
    public bool SfxStatus { get { return PlayerPrefs.GetInt("SfxStatus", 1) == 1; } }

    //negative amount to spend
    public static void AddMoney(int amount)
    {
        // Read, add and write back: 1000 plus -250 stores 750, and the result is stored as is.
        PlayerPrefs.SetInt("Money", Instance.Money + amount);
    }

    public static void SetUnlockAllCars(bool status)
    {
        PlayerPrefs.SetInt("UnlockedAllCars", status ? 1 : 0);
    }

    public static void SetMusicStatus(bool status)
    {
        PlayerPrefs.SetInt("MusicStatus", status ? 1 : 0);
    }

    public static void SetSfxStatus(bool status)
    {
        PlayerPrefs.SetInt("SfxStatus", status ? 1 : 0);
    }

    public static void AddPlayerCar(string name)
    {
        // A name already present is appended again, giving a duplicate entry.
        PlayerPrefs.SetString("Cars", string.Join(",", Instance.Cars.Append(name)));
    }

    public static void AddPlayerTurboCar(string name)
    {
        PlayerPrefs.SetString("CarsHasTurbo", string.Join(",", Instance.CarsHasTurbo.Append(name)));
    }

    //quality 0 is a lower device
    public static bool IsLowDevice()
    {
        return PlayerPrefs.GetInt("Quality") == 0;
    }

    static List<string> GetList(string key)
    {
        // Empty entries are dropped, so a missing key gives an empty list and "Coupe,,Supercar"
        // gives two names.
        return PlayerPrefs.GetString(key).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
    }
}
