/*
 * Plays the GoNumbers or Go sound effect through the shared audio manager.
 */
using UnityEngine;

public class PlaySound : MonoBehaviour
{
    private void PlaySoundGoNumbers()
    {
        Scripts.GetAudioManager().PlaySFX("GoNumbers");
    }

    private void PlaySoundGo()
    {
        Scripts.GetAudioManager().PlaySFX("Go");
    }
}
