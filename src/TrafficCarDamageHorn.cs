/*
 * Gives each car one horn chosen at Start and sounds it whenever an object tagged Player hits the
 * car.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrafficCarDamageHorn : MonoBehaviour
{
    private string horn;
    List<string> sounds = new List<string>();

    void Start()
    {
        sounds.Add("CarHorn1");
        sounds.Add("CarHorn2");

        // Integer Random.Range excludes its upper bound, so the index is 0 or 1.
        horn = sounds[Random.Range(0,sounds.Count)];
    }

    public void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            Scripts.GetAudioManager().PlaySFX(horn);
        }
    }
}
