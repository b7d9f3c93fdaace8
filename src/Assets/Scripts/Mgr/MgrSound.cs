/*
 * Keeps a persistent set of AudioSources, each on its own child object of this component. Each
 * background track gets one looping source, and each effect gets a small pool of sources; all
 * clips load by name from the Resources Sound folder. Sounds must be registered with AddBGM or
 * AddFX first, because the play, stop and query methods use their names directly as dictionary
 * keys. Play calls are skipped while RootData.instance.m_onSound is false, and only one background
 * track at a time is tracked in m_PlayBGM.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MgrSound : MonoBehaviour
{

    private static MgrSound s_Instance = null;

    /// <summary>
    /// Finds the component in the scene or creates a GameObject for it; persistence starts in
    /// Start.
    /// </summary>
    public static MgrSound instance {
        get {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(MgrSound)) as MgrSound;
            }

            if (s_Instance == null)
            {
                GameObject gameObject = new GameObject("MgrSound");
                s_Instance = gameObject.AddComponent(typeof(MgrSound)) as MgrSound;
            }

            return s_Instance;
        }
    }

    public AudioSource m_PlayBGM = null;
    public AudioSource m_PlayMent = null;

    /// <summary>
    /// Keyed by the name passed to AddBGM, with one looping source per name.
    /// </summary>
    Dictionary<string, AudioSource> m_listBGMSound = new Dictionary<string, AudioSource>();
    /// <summary>
    /// Per effect name, a fixed pool; its size caps how many copies of that effect can overlap.
    /// </summary>
    Dictionary<string, List<AudioSource>> m_listFXSound = new Dictionary<string, List<AudioSource>>();

    [HideInInspector]
    public bool m_isBGMPlay = true;

    /// <summary>
    /// Name of an effect registered with AddFX, which StopGreetingMent stops and clears.
    /// </summary>
    string m_GreetingMent = string.Empty;

    void Awake()
    {

    }


    void Start()
    {
        // Runs in Start, so persistence begins on the component's first active frame rather than
        // when it is created.
        DontDestroyOnLoad(this);
    }



    public void AddBGM(string sound, float volume)
    {
        GameObject obj = new GameObject(sound);
        obj.transform.parent = transform;

        AudioSource source = obj.AddComponent<AudioSource>();
        source.GetComponent<AudioSource>().clip = Resources.Load("Sound/" + sound) as AudioClip;
        source.rolloffMode = AudioRolloffMode.Linear;
        source.volume = volume;
        source.loop = true;

        // Registering the same name again replaces the dictionary entry; the earlier child object
        // remains under this transform.
        m_listBGMSound[sound] = source;
    }



    public void AddFX(string sound, int count, float volume)
    {
        // Replaces any earlier pool for this name; count 0 leaves an empty pool, so PlayFX for
        // that name plays nothing.
        m_listFXSound[sound] = new List<AudioSource>();

        for (int i = 0; i < count; i++)
        {
            GameObject obj = new GameObject(sound);
            obj.transform.parent = transform;

            AudioSource source = obj.AddComponent<AudioSource>();
            source.GetComponent<AudioSource>().clip = Resources.Load("Sound/" + sound) as AudioClip;
            source.rolloffMode = AudioRolloffMode.Linear;
            source.volume = volume;

            m_listFXSound[sound].Add(source);
        }
    }



    public void PlayBGM(string sound)
    {
        if (RootData.instance.m_onSound == false)
            return;

        AudioSource source = m_listBGMSound[sound];
        if (source != null)
        {
            // Stops the current track first, so switching tracks never leaves two background
            // sources playing.
            StopBGM();

            m_PlayBGM = source;
            m_PlayBGM.Play();
        }
    }



    public void StopBGM()
    {
        if (m_PlayBGM != null)
        {
            m_PlayBGM.Stop();
        }
    }



    public void SetGreetingMent(string greeting)
    {
        m_GreetingMent = greeting;
    }


    public void StopGreetingMent()
    {
        // Stops one instance of the greeting effect, then clears the name, so a second call does
        // nothing.
        if (!string.IsNullOrEmpty(m_GreetingMent))
        {
            StopFX(m_GreetingMent);
        }

        m_GreetingMent = string.Empty;
    }


    public void PlayFX(string sound)
    {
        if (RootData.instance.m_onSound == false)
            return;

        if (m_listFXSound[sound] != null)
        {
            foreach (AudioSource source in m_listFXSound[sound])
            {
                // Uses the first idle source. With count 3, a fourth call while three copies are
                // still playing is dropped.
                if (source.isPlaying == false)
                {
                    source.Play();

                    break;
                }
            }
        }
    }



    public void StopFX(string sound)
    {
        if (m_listFXSound[sound] != null)
        {
            foreach (AudioSource source in m_listFXSound[sound])
            {
                // Stops only the first playing instance; other overlapping copies keep playing.
                if (source.isPlaying)
                {
                    source.Stop();

                    break;
                }
            }
        }
    }



    public void DelayPlayFX(string sound, float delayTime)
    {
        StartCoroutine(IEDelayPlayFX(sound, delayTime));
    }


    IEnumerator IEDelayPlayFX(string sound, float delayTime)
    {
        // The sound setting is checked in PlayFX when the delay ends, not when the delay is
        // scheduled.
        yield return new WaitForSeconds(delayTime);

        PlayFX(sound);
    }


    public bool IsPlayingFX(string sound)
    {
        if (m_listFXSound[sound] != null)
        {
            foreach (AudioSource source in m_listFXSound[sound])
            {
                if (source.isPlaying)
                    return true;
            }
        }

        return false;
    }



    public bool IsPlayingBGM(string sound = "")
    {
        // An empty name asks whether any registered background track is playing.
        if (sound == string.Empty)
        {
            foreach (KeyValuePair<string, AudioSource> item in m_listBGMSound)
            {
                if (item.Value != null && item.Value.isPlaying)
                {
                    return true;
                }
            }

            return false;
        }


        if (m_listBGMSound[sound] != null && m_listBGMSound[sound].isPlaying)
        {
            return true;
        }

        return false;
    }

}
