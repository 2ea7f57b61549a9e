/*
 * Plays sound effects and background music through AudioSource objects built in Awake. An effect
 * takes a source from a free list and moves it to an in-use list, and a coroutine moves it back
 * after the clip's length; stop calls return sources at once. Music uses two sources, one current
 * and one spare, and they swap when new music replaces playing music, so PlayFormerMusic can
 * switch back. Volumes are kept in fields and copied onto sources when they play.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AudioSystem : Singleton<AudioSystem>
{
    #region external

    /// <summary>
    /// Size of the effect pool built in Awake, so it must be set before Awake runs; with 0, every
    /// effect request is dropped.
    /// </summary>
    public int m_MaxMusicNum;
    public float BGMVolume { get { return m_BGMVolume; } }
    public float SFXVolume { get { return m_SFXVolume; } }

    void Awake()
    {
        // The instance is assigned before the children are built, since every static method
        // reaches the pools through Instance.
        ms_instance = this;

        //sound effects
        GameObject sfxAudioMgr = new GameObject("SFXAudioMgr");
        sfxAudioMgr.transform.parent = this.transform;
        // Each pooled object gets its own AudioSource, and the pool never grows beyond this count.
        for (int i = 0; i < m_MaxMusicNum; i++)
        {
            GameObject sfx = new GameObject("SFXAudio:" + i);
            sfx.AddComponent<AudioSource>();
            sfx.transform.parent = sfxAudioMgr.transform;
            m_freeSFXAudioObjs.Add(sfx);
        }

        //bgm
            //0 - 1 two bgm
        GameObject BGMAudioMgr = new GameObject("BGMAudioMgr");
        BGMAudioMgr.transform.parent = this.transform;

        GameObject BGMAudio0 = new GameObject("BGMAudio:0");
        BGMAudio0.transform.parent = BGMAudioMgr.transform;
        // m_freeBGM holds the spare music source and m_useBGM the current one; the two trade
        // places on each switch.
        m_freeBGM = BGMAudio0.AddComponent<AudioSource>();

        GameObject BGMAudio1 = new GameObject("BGMAudio:1");
        BGMAudio1.transform.parent = BGMAudioMgr.transform;
        m_useBGM = BGMAudio1.AddComponent<AudioSource>();
    }
    
    void Start()
    {
	
	}

    /// <summary>
    /// Returns the clip name of the current music source, or null when it is not playing.
    /// </summary>
    public static string GetCurMusicName()
    {
        string name = null;
        if (AudioSystem.Instance.m_useBGM.isPlaying)
        {
            name = AudioSystem.Instance.m_useBGM.clip.name;
        }

        return name;
    }

	/// <summary>
	/// Loads a clip from Resources and plays it. For SFX it uses the first free pooled source. For
	/// BGM it first pauses or stops any playing music according to stateChange, swaps the two music
	/// sources, then plays on the one now current. delay and isLoop apply only to BGM.
	/// </summary>
	public static void PlayMusic(string audioName, float delay = 0, bool isLoop = false, SoundType type = SoundType.SFX, PreSoundStateChange stateChange = PreSoundStateChange.STATECHANGE_STOP)
    {
        // An effect request is dropped when every pooled source is busy.
        if (type == SoundType.SFX && AudioSystem.Instance.m_freeSFXAudioObjs.Count == 0)
        {
            return;
        }

        if (audioName == null)
        {
            Debug.Log("wrong audioName");
            return;
        }

        if (audioName == string.Empty)
        {
            return;
        }

        // Names work with or without the folder prefix, e.g. "hit" becomes "Audio/hit" and
        // "Audio/hit" stays as it is.
        if(audioName.StartsWith("Audio/") == false)
        {
            audioName = "Audio/" + audioName;
        }

        AudioClip audio = ResourceCache.LoadAtResource<AudioClip>(audioName, CacheType.Generic);
        if (!audio)
        {
            return;
        }

        switch (type)
        {
            case SoundType.SFX:
                {
                    GameObject sfx = AudioSystem.Instance.m_freeSFXAudioObjs[0];
                    AudioSource audioSource = sfx.GetComponent<AudioSource>();

                    if (!audioSource)
                    {
                        audioSource = sfx.AddComponent<AudioSource>();
                    }

                    audioSource.volume = AudioSystem.Instance.m_SFXVolume;
                    audioSource.PlayOneShot(audio);
                    // Moving the object to the in-use list keeps later requests off this source
                    // and lets stop, pause and volume calls reach it.
                    AudioSystem.Instance.m_freeSFXAudioObjs.Remove(sfx);
                    AudioSystem.Instance.m_useSFXAudioObjs.Add(sfx);

                    // AudioSource defaults to no loop, so the object is released after
                    // audio.length seconds, e.g. 1.5 s after starting a 1.5 s clip.
                    if (!audioSource.loop)
                    {
                        AudioSystem.Instance.StartCoroutine(AudioSystem.Instance.DestroyAudio(sfx, audio.length));
                    }
                }
                break;
            case SoundType.BGM:
                {
                    // The sources swap only when music is playing; otherwise the new clip replaces
                    // the clip on the current source, and the spare keeps its older clip.
                    if (AudioSystem.Instance.m_useBGM.isPlaying)
                    {
                        if (stateChange == PreSoundStateChange.STATECHANGE_PAUSE)
                        {
                            AudioSystem.Instance.m_useBGM.Pause();
                        }
                        else if (stateChange == PreSoundStateChange.STATECHANGE_STOP)
                        {
                            AudioSystem.Instance.m_useBGM.Stop();
                        }
                        // After the swap the replaced music sits in m_freeBGM, where
                        // PlayFormerMusic can bring it back.
                        AudioSource temp = AudioSystem.Instance.m_useBGM;
                        AudioSystem.Instance.m_useBGM = AudioSystem.Instance.m_freeBGM;
                        AudioSystem.Instance.m_freeBGM = temp;
                    }

                    AudioSystem.Instance.m_useBGM.clip = audio;
                    AudioSystem.Instance.m_useBGM.volume = AudioSystem.Instance.BGMVolume;
                    if (delay > 0)
                    {
                        AudioSystem.Instance.m_useBGM.PlayDelayed(delay);
                    }
                    else
                    {
                        AudioSystem.Instance.m_useBGM.Play();
                    }
                    AudioSystem.Instance.m_useBGM.loop = isLoop;
                }
                break;
        }
    }

    /// <summary>
    /// Swaps the two music sources and plays the one that was the spare. After a PlayMusic call
    /// that replaced playing music, this returns to the replaced music, and a second call swaps
    /// back again.
    /// </summary>
    public static void PlayFormerMusic(bool isLoop = false, float delayTime = 0.0f, PreSoundStateChange stateChange = PreSoundStateChange.STATECHANGE_STOP)
    {
        if (AudioSystem.Instance.m_useBGM.isPlaying)
        {
            if (stateChange == PreSoundStateChange.STATECHANGE_PAUSE)
            {
                AudioSystem.Instance.m_useBGM.Pause();
            }
            else if (stateChange == PreSoundStateChange.STATECHANGE_STOP)
            {
                AudioSystem.Instance.m_useBGM.Stop();
            }
        }

        // Unlike in PlayMusic, this swap happens whether or not music is playing.
        AudioSource temp = AudioSystem.Instance.m_useBGM;
        AudioSystem.Instance.m_useBGM = AudioSystem.Instance.m_freeBGM;
        AudioSystem.Instance.m_freeBGM = temp;

        if (delayTime > 0)
        {
            AudioSystem.Instance.m_useBGM.PlayDelayed(delayTime);
        }
        else
        {
            AudioSystem.Instance.m_useBGM.Play();
        }
        AudioSystem.Instance.m_useBGM.loop = isLoop;
        AudioSystem.Instance.m_useBGM.volume = AudioSystem.Instance.m_BGMVolume;
    }

    /// <summary>
    /// Runs after the clip length and returns the object to the free pool. The Contains checks
    /// handle a stop call that already freed it, so the free list gets no duplicate entry.
    /// </summary>
    IEnumerator DestroyAudio(GameObject go, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);

        if(m_useSFXAudioObjs.Contains(go))
        {
            m_useSFXAudioObjs.Remove(go);
        }

        if (!m_freeSFXAudioObjs.Contains(go))
        {
            m_freeSFXAudioObjs.Add(go);
        }
    }

    public static void PlayCurBgm()
    {
        if (null != AudioSystem.Instance.m_useBGM.clip)
        {
            AudioSystem.Instance.m_useBGM.Play();
        }
    }

    /// <summary>
    /// For SFX, every in-use source is stopped and returned to the free pool at once. For BGM, only
    /// the current source is stopped and the spare is left alone.
    /// </summary>
    public static void StopMusic( SoundType type = SoundType.BGM )
    {
        switch (type)
        {
            case SoundType.SFX:
                {
                    foreach (GameObject obj in AudioSystem.Instance.m_useSFXAudioObjs)
                    {
                        AudioSource audioSource = obj.GetComponent<AudioSource>();
                        if (audioSource)
                        {
                            audioSource.Stop();

                        }
                        AudioSystem.Instance.m_freeSFXAudioObjs.Add(obj);
                    }
                    AudioSystem.Instance.m_useSFXAudioObjs.Clear();
                }
                break;
            case SoundType.BGM:
                {
                    AudioSystem.Instance.m_useBGM.Stop();
                }
                break;
        }
    }

    /// <summary>
    /// Paused effect sources stay in the in-use list, so new effects can't use them until they are
    /// stopped or their coroutine frees them.
    /// </summary>
    public static void PauseMusic( SoundType type = SoundType.BGM )
    {
        switch (type)
        {
            case SoundType.SFX:
                {
                    foreach (GameObject obj in AudioSystem.Instance.m_useSFXAudioObjs)
                    {
                        AudioSource audioSource = obj.GetComponent<AudioSource>();
                        if (audioSource)
                        {
                            audioSource.Pause();
                        }
                    }
                }
                break;
            case SoundType.BGM:
                {
                    AudioSystem.Instance.m_useBGM.Pause();
                }
                break;
        }
    }

    /// <summary>
    /// Volume is clamped to 0..1, e.g. 1.5 becomes 1 and -0.2 becomes 0. For SFX only in-use
    /// sources are updated now; free sources get the stored volume the next time PlayMusic uses
    /// them.
    /// </summary>
    public static void SetSoundVolume(SoundType type, float volume)
    {
        switch (type)
        {
            case SoundType.BGM:
                {
                    AudioSystem.Instance.m_BGMVolume = Mathf.Clamp(volume, 0, 1);
                    AudioSystem.Instance.m_useBGM.volume = AudioSystem.Instance.m_BGMVolume;
                }
                break;
            case SoundType.SFX:
                {
                    AudioSystem.Instance.m_SFXVolume = Mathf.Clamp(volume, 0, 1);
                    foreach (GameObject obj in AudioSystem.Instance.m_useSFXAudioObjs)
                    {
                        AudioSource audioSource = obj.GetComponent<AudioSource>();
                        if (audioSource)
                        {
                            audioSource.volume = AudioSystem.Instance.m_SFXVolume;
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Returns the stored volume for BGM or SFX, and 1 for any other type.
    /// </summary>
    public static float GetSoundVolume(SoundType type)
    {
        float volume = 1.0f ;
        switch (type)
        {
            case SoundType.BGM:
                {
                    volume = AudioSystem.Instance.BGMVolume;
                }
                break;
            case SoundType.SFX:
                {
                    volume = AudioSystem.Instance.SFXVolume;
                }
                break;
        }

        return volume;
    }

    public static void PlayAllSound()
    {
        foreach (GameObject obj in AudioSystem.Instance.m_useSFXAudioObjs)
        {
            AudioSource audioSource = obj.GetComponent<AudioSource>();
            if (audioSource)
            {
                audioSource.Play();
            }   
        }

        AudioSystem.Instance.m_useBGM.Play();
    }

    /// <summary>
    /// Stops everything and returns all effect sources to the free pool, doing what StopMusic does
    /// for SFX and BGM together.
    /// </summary>
    public static void StopAllSound()
    {
        foreach (GameObject obj in AudioSystem.Instance.m_useSFXAudioObjs) 
		{
			AudioSource audioSource = obj.GetComponent<AudioSource>();
			if(audioSource)
			{
				audioSource.Stop();			
			}
            AudioSystem.Instance.m_freeSFXAudioObjs.Add(obj);
		}
        AudioSystem.Instance.m_useSFXAudioObjs.Clear();

        AudioSystem.Instance.m_useBGM.Stop();
    }

    public static void PauseAllSound()
    {
        foreach (GameObject obj in AudioSystem.Instance.m_useSFXAudioObjs)
        {
            AudioSource audioSource = obj.GetComponent<AudioSource>();
            if (audioSource)
            {
                audioSource.Pause();
            }
        }

        AudioSystem.Instance.m_useBGM.Pause();
    }
    #endregion

    #region internal

    /// <summary>
    /// Pooled effect objects move between these two lists: free ones wait for PlayMusic, and in-use
    /// ones are playing or paused.
    /// </summary>
    private List<GameObject> m_freeSFXAudioObjs = new List<GameObject>();
    private List<GameObject> m_useSFXAudioObjs = new List<GameObject>();
    private AudioSource m_freeBGM;
    private AudioSource m_useBGM;
    /// <summary>
    /// Both volumes start at full and stay within 0..1 once set through SetSoundVolume.
    /// </summary>
    private float m_BGMVolume = 1.0f;
    private float m_SFXVolume = 1.0f;

    #endregion
}
