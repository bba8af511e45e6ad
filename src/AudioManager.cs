using UnityEngine;

/// <summary>
/// One named sound of the AudioManager, played through its own AudioSource.
/// </summary>
[System.Serializable]
public class Sound
{
    public string name;
    public AudioClip clip;
    public float volume = 1f;
    public bool loop;

    [HideInInspector]
    public AudioSource source;
}

/// <summary>
/// Plays and stops the game's sounds by name for every script through the static Instance.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance;

    public Sound[] sounds;

    void Awake()
    {
        Instance = this;

        foreach (Sound s in sounds)
        {
            s.source = gameObject.AddComponent<AudioSource>();
            s.source.clip = s.clip;
            s.source.volume = s.volume;
            s.source.loop = s.loop;
        }
    }

    public void Play(string name)
    {
        Sound s = Find(name);
        if (s != null)
        {
            s.source.Play();
        }
    }

    public void Stop(string name)
    {
        Sound s = Find(name);
        if (s != null)
        {
            s.source.Stop();
        }
    }

    Sound Find(string name)
    {
        // A sound that isn't there is only reported, so a missing clip never stops the caller.
        Sound s = System.Array.Find(sounds, sound => sound.name == name);
        if (s == null)
        {
            Debug.LogWarning("Sound: " + name + " not found");
        }
        return s;
    }
}
