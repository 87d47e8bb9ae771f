/*
 * At startup, cuts scene load when the saved quality is 0 or a test flag is set. It destroys the
 * listed objects, turns fog off, lowers the traffic counts and shortens the camera's draw
 * distance.
 */
using UnityEngine;
using System.Collections.Generic;

public class DeviceControl : MonoBehaviour
{
    public List<GameObject> closeThisObjectsOnLowerDevices = new List<GameObject>();
    public bool lowDeviceTest;
    private int quality;

    void Awake()
    {
        quality = PlayerPrefs.GetInt("Quality");

        // An absent Quality key reads as 0, so it also takes the low path.
        if (quality == 0 || lowDeviceTest == true)
        {
            for (int i = 0; i < closeThisObjectsOnLowerDevices.Count; i++)
            {
                Destroy(closeThisObjectsOnLowerDevices[i]);
            }

            RenderSettings.fog = false;

            TSTrafficSpawner trafficSpawner = GameObject.Find("TrafficSpawner").GetComponent<TSTrafficSpawner>();

            trafficSpawner.Amount = 5;
            trafficSpawner.totalAmountOfCars = 3;

            Camera cam = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
            cam.farClipPlane = 250;

        }
    }
}
