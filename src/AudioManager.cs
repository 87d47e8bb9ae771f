/*
 * Keeps two AudioSources on one object, a looping one for music and one for effects, both added in
 * Awake. Each clip is loaded by name from Resources on every play call. Stop and volume changes
 * apply only while the named clip is the music playing.
 */
using UnityEngine;

//plays music and sound effects, clips are loaded by name from Resources
public class AudioManager : MonoBehaviour
{
    AudioSource music;
    AudioSource sfx;

    void Awake()
    {
        music = gameObject.AddComponent<AudioSource>();
        music.loop = true;
        sfx = gameObject.AddComponent<AudioSource>();
    }

    AudioClip Load(string name)
    {
        // `as` gives null when nothing of that name is an AudioClip.
        return Resources.Load(name, typeof(AudioClip)) as AudioClip;
    }

    //true when that clip is the music playing
    bool IsPlaying(string name)
    {
        return music.isPlaying && music.clip != null && music.clip.name == name;
    }

    public void PlaySFX(string name)
    {
        sfx.PlayOneShot(Load(name));
    }

    public void PlayMusic(string name, float volume)
    {
        music.clip = Load(name);
        music.volume = volume;
        music.Play();
    }

    public void StopMusic(string name)
    {
        if (IsPlaying(name)) music.Stop();
    }

    public void SetMusicVolume(string name, float volume)
    {
        if (IsPlaying(name)) music.volume = volume;
    }

    public void MuteMusic(bool mute)
    {
        music.mute = mute;
    }

    public void MuteSFX(bool mute)
    {
        sfx.mute = mute;
    }
}
