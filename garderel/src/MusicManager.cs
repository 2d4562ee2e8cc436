/*
 * Owns one GameObject with two AudioSources, a looping one for music and one for one-shot sounds,
 * both fed clips loaded by name through BundleManager.LoadSync. Music changes run as a coroutine
 * on a private helper, and m_volume keeps the target music level that the fades scale against.
 */
using System.Collections;
using UnityEngine;
using Util;

// Background music (one looping source, cross-faded) and one-shot sounds, loaded by name.
public class MusicManager : Singleton<MusicManager>
{
    readonly AudioSource m_music;
    readonly AudioSource m_sound;
    readonly CoroutineHelper m_coroutine = new CoroutineHelper();
    float m_volume = 1;

    public MusicManager()
    {
        var go = new GameObject("MusicManager");
        // Keeps both sources alive across scene loads.
        Object.DontDestroyOnLoad(go);
        m_music = go.AddComponent<AudioSource>();
        m_music.loop = true;
        m_sound = go.AddComponent<AudioSource>();
    }

    // Music and sound volumes, 0..1.
    public void SetVolume(float music, float sound)
    {
        m_volume = m_music.volume = music;
        m_sound.volume = sound;
    }

    public void PlaySound(string name)
    {
        PlaySound(Singleton<BundleManager>.Inst().LoadSync<AudioClip>(name));
    }

    public void PlaySound(AudioClip clip)
    {
        m_sound.PlayOneShot(clip);
    }

    public void ReplaceMusic(string name, float fadeTime = 0)
    {
        // Ends earlier coroutines on the helper before starting, so two fades do not both set the
        // volume.
        m_coroutine.StopAll();
        m_coroutine.StartCoroutine(CrossFade(name, fadeTime));
    }

    // Fades the current music out, then the new one in, each over fadeTime seconds.
    public IEnumerator CrossFade(string name, float fadeTime = 0)
    {
        // With fadeTime 0 both loops are skipped and the clip switches at once.
        for (float t = 0; t < fadeTime; t += Time.deltaTime)
        {
            m_music.volume = (1 - t / fadeTime) * m_volume;
            yield return null;
        }
        m_music.clip = Singleton<BundleManager>.Inst().LoadSync<AudioClip>(name);
        m_music.Play();
        for (float t = 0; t < fadeTime; t += Time.deltaTime)
        {
            m_music.volume = t / fadeTime * m_volume;
            yield return null;
        }
        m_music.volume = m_volume;
    }
}
