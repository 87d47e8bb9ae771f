/*
 * Makes a button play a click clip loaded from Resources each time it is clicked.
 */
using UnityEngine;
using UnityEngine.UI;
[RequireComponent(typeof(Button))]
public class ClickSound : MonoBehaviour
{
    private AudioClip sound;
    private Button button { get { return GetComponent<Button>(); } }
    private AudioSource source { get { return GetComponent<AudioSource>(); } }
    // Use this for initialization
    void Start()
    {
        sound = Resources.Load("ButtonClick", typeof(AudioClip)) as AudioClip;
        // Start adds an AudioSource, but the source property fetches the first AudioSource on the
        // object through GetComponent on every access, just as button does.
        gameObject.AddComponent<AudioSource>();
        source.clip = sound;
        source.playOnAwake = false;

        button.onClick.AddListener(() => PlaySound());
    }

    void PlaySound()
    {
        source.PlayOneShot(sound);
    }
}
