/*
 * Plays the named sound effect at the start of every 3D or 2D collision, whatever was hit.
 */
using UnityEngine;

public class PlaySoundOnCollision : MonoBehaviour
{
    public string sfxName;

    public void OnCollisionEnter(Collision collision)
    {
        Scripts.GetAudioManager().PlaySFX(sfxName);
    }

    public void OnCollisionEnter2D(Collision2D collision)
    {
        Scripts.GetAudioManager().PlaySFX(sfxName);
    }
}
