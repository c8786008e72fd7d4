/*
 * Plays all audio from this one component, adding AudioSources to its own GameObject as they are
 * needed. One shared source plays overlapping one-shot effects. Each music call gets a new source,
 * stored in a dictionary under a generated id string. One background source is reused across
 * calls. Each play method takes either a Resources path or a clip, and a null clip plays nothing.
 * The Instance getter builds a persistent host object on first use.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Plays sound effects (one shot), music channels addressed by an id, and one background channel.
/// A path is a Resources AudioClip; a clip that is not there plays nothing.
/// </summary>
public class AudioManager : MonoBehaviour
{
    #region Instance

    private static AudioManager _instance;

    public static AudioManager Instance
    {
        get
        {
            // Unity's overloaded == also treats a destroyed instance as null, so a fresh host is
            // built in that case too.
            if (_instance == null)
            {
                GameObject go = new GameObject("AudioManager");
                // Keeps the host, and every source added to it, alive across scene loads.
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<AudioManager>();
            }
            return _instance;
        }
    }

    #endregion

    private AudioSource _sfxSource;
    private AudioSource _bgSource;
    /// <summary>
    /// An entry leaves this dictionary only through StopMusicByGUID, even after a non-looping clip
    /// has finished.
    /// </summary>
    private Dictionary<string, AudioSource> _dicMusic = new Dictionary<string, AudioSource>();

    private AudioSource SfxSource
    {
        get
        {
            if (null == _sfxSource)
            {
                _sfxSource = gameObject.AddComponent<AudioSource>();
            }
            return _sfxSource;
        }
    }

    private static AudioClip LoadClip(string path)
    {
        // Resources.Load returns null when no AudioClip exists at the path, and an empty path
        // skips the lookup entirely.
        return string.IsNullOrEmpty(path) ? null : Resources.Load<AudioClip>(path);
    }

    #region Sound Effect

    public void PlaySoundEffect(string path, float volume = 1f, float delay = 0f)
    {
        PlaySoundEffect(LoadClip(path), volume, delay);
    }

    public void PlaySoundEffect(AudioClip clip, float volume = 1f, float delay = 0f)
    {
        if (null == clip)
        {
            return;
        }

        if (delay > 0)
        {
            // A DOTween sequence waits delay seconds, then plays through the closure, which has
            // captured clip and volume.
            DOTween.Sequence().AppendInterval(delay).AppendCallback(() => SfxSource.PlayOneShot(clip, volume));
            return;
        }

        // PlayOneShot lets several effects overlap on the single shared source without cutting
        // each other off.
        SfxSource.PlayOneShot(clip, volume);
    }

    #endregion

    #region Music

    /// <summary>
    /// Plays the clip on its own channel and returns that channel's id (null if nothing plays).
    /// stopOthers stops every other music channel first.
    /// </summary>
    public string PlayMusic(AudioClip clip, float volume = 1f, bool loop = false, bool stopOthers = false)
    {
        if (stopOthers)
        {
            // Iterates over a copy of the keys, because StopMusicByGUID removes entries and
            // changing a Dictionary during foreach throws.
            foreach (string id in new List<string>(_dicMusic.Keys))
            {
                StopMusicByGUID(id);
            }
        }

        // The stopOthers step runs before this check, so PlayMusic(null, stopOthers: true)
        // silences every channel and returns null.
        if (null == clip)
        {
            return null;
        }

        AudioSource source = gameObject.AddComponent<AudioSource>();
        source.clip = clip;
        source.volume = volume;
        source.loop = loop;
        source.Play();

        // A new Guid gives each channel a distinct key, so the Add below does not throw on a
        // duplicate.
        string guid = System.Guid.NewGuid().ToString();
        _dicMusic.Add(guid, source);
        return guid;
    }

    public string PlayMusic(string path, float volume = 1f, bool loop = false, bool stopOthers = false)
    {
        return PlayMusic(LoadClip(path), volume, loop, stopOthers);
    }

    public void StopMusicByGUID(string guid)
    {
        AudioSource source;
        // A null, empty or unknown id is ignored, so stopping the same channel twice does nothing.
        if (string.IsNullOrEmpty(guid) || !_dicMusic.TryGetValue(guid, out source))
        {
            return;
        }

        _dicMusic.Remove(guid);
        if (null != source)
        {
            source.Stop();
            // Destroy removes only the AudioSource component; the host GameObject stays.
            Destroy(source);
        }
    }

    /// <summary>
    /// The one background channel: each call replaces what it played.
    /// </summary>
    public void PlayBgMusic(string path, bool loop = true)
    {
        if (null == _bgSource)
        {
            _bgSource = gameObject.AddComponent<AudioSource>();
        }

        // The old clip stops before the new one loads, so a missing path leaves the background
        // silent instead of keeping the old music.
        _bgSource.Stop();

        AudioClip clip = LoadClip(path);
        if (null == clip)
        {
            return;
        }

        _bgSource.clip = clip;
        _bgSource.loop = loop;
        _bgSource.Play();
    }

    #endregion
}
