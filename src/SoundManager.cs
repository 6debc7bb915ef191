/*
 * Plays background music and sound effects through audio sources assigned in the inspector,
 * caching clips loaded from "Musics/" under Resources in two dictionaries, one for effects and one
 * for BGM. Effects play on audioSrcOnlyPlay, or on audioSrcPlayAndStop after current effects are
 * stopped. The multi-clip overloads chain later clips through PlayAudioEffectCor, which is started
 * by name so StopAudioEffect can cancel it by name. BGM crossfades use the audioSrcBGMList pool:
 * OnPlayBGMFadeIn picks an idle source, starts its clip at volume 0 and ramps it up, while
 * OnPlayBGMFadeOut ramps the first playing source down, stops it and unloads its clip. OnGameReset
 * empties both caches and stops every source.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class SoundManager : MonoBehaviour
{

    private static SoundManager m_Instance;
    /// <summary>
    /// Stays null until this component's Awake runs; when several instances exist, the last Awake
    /// wins.
    /// </summary>
    public static SoundManager Instance
    {
        get
        {
            return m_Instance;
        }
    }

    /// <summary>
    /// The setters and Start index this array without null checks, so it must be assigned in the
    /// inspector.
    /// </summary>
    public AudioSource[] audioSrcBGMList;
    public AudioSource audioSrcPlayAndStop;
    public AudioSource audioSrcOnlyPlay;

    private string m_strFadeInBGM;
    /// <summary>
    /// Advanced with Time.deltaTime by PlayBGMFadeOut; reset to 0 when a fade starts and again when
    /// it ends.
    /// </summary>
    private float m_fTimerFadeOut;
    /// <summary>
    /// Advanced with Time.unscaledDeltaTime, so a fade-in keeps going while Time.timeScale is 0.
    /// </summary>
    private float m_fTimerFadeIn;
    private float m_fFadeOutDuration;
    private float m_fFadeInDuration;
    private AudioSource m_audioFadeOut;
    /// <summary>
    /// Set by OnPlayBGMFadeIn. PlayBGM writes to whatever source this field holds, so PlayBGM
    /// relies on a fade-in having chosen one first.
    /// </summary>
    private AudioSource m_audioFadeIn;

    private Dictionary<string, AudioClip> m_dicAudioEftRes = new Dictionary<string, AudioClip>();
    private Dictionary<string, AudioClip> m_dicAudioBGMRes = new Dictionary<string, AudioClip>();

    /// <summary>
    /// Holds duplicates: each pending CheckAudioEftOverlap adds one entry and later removes one.
    /// </summary>
    private List<string> m_listPlayingAudioEft = new List<string>();

    private StringBuilder m_strBuilder = new StringBuilder();

    private bool m_bTurnOnBGM = true;
    public bool bTurnOnBGM
    {
        get { return m_bTurnOnBGM; }
        set
        {
            m_bTurnOnBGM = value;
            // Turning BGM on sets every BGM source to 1.0. Turning it off applies the stored
            // "BGMSound" preference, which PlayerPrefs returns as 0 when the key is absent. Fades
            // read this flag only when they start.
            if (m_bTurnOnBGM)
            {
                for (int i = 0; i < audioSrcBGMList.Length; ++i)
                {
                    audioSrcBGMList[i].volume = 1.0f;
                }
            }
            else
            {
                for (int i = 0; i < audioSrcBGMList.Length; ++i)
                {
                    audioSrcBGMList[i].volume = PlayerPrefs.GetFloat("BGMSound");
                }
            }
        }
    }

    private bool m_bTurnOnSoundEffect = true;
    public bool bTurnOnSoundEffect
    {
        get { return m_bTurnOnSoundEffect; }
        set
        {
            m_bTurnOnSoundEffect = value;
            // Zeroing both effect sources silences sounds already playing, and the play methods
            // also return early while the flag is off.
            if (m_bTurnOnSoundEffect)
            {
                audioSrcPlayAndStop.volume = 1.0f;
                audioSrcOnlyPlay.volume = 1.0f;
            }
            else
            {
                audioSrcPlayAndStop.volume = 0.0f;
                audioSrcOnlyPlay.volume = 0.0f;
            }
        }
    }

    /// <summary>
    /// The end point of a fade-in and the start point of a fade-out, so a faded-in track settles at
    /// 0.5 rather than the 1.0 set by the bTurnOnBGM setter.
    /// </summary>
    public const float BgmVolume = 0.5f;

    private int m_iCurrentStageBgmIndex = - 1;

    void Awake()
    {
        m_Instance = this;
    }

    void Start()
    {
        for (int i = 0; i < audioSrcBGMList.Length; ++i)
        {
            audioSrcBGMList[i].pitch = 1.0f;
        }
        audioSrcPlayAndStop.pitch = 1.0f;
        audioSrcPlayAndStop.volume = 1.0f;
        audioSrcOnlyPlay.pitch = 1.0f;
        audioSrcOnlyPlay.volume = 1.0f;
    }

    public void ClearAllSoundRes()
    {
        ClearAudioEftRes();
        ClearAudioBGMRes();
    }

    public void ClearAudioEftRes()
    {
        ClearPlayingAudioEft();
        // Drops only the cache entries; unlike RemoveAudioBGMRes, nothing calls
        // Resources.UnloadAsset here.
        m_dicAudioEftRes.Clear();
    }

    public void StopAllAudioSource()
    {
        // Unlike StopAudioEffect, this checks for a missing array or missing sources; Unity's
        // implicit bool is also false for destroyed objects.
        if (audioSrcBGMList != null)
        {
            for (int i = 0; i < audioSrcBGMList.Length; ++i)
            {
                audioSrcBGMList[i].Stop();
            }
        }
        if (audioSrcPlayAndStop)
            audioSrcPlayAndStop.Stop();
        if (audioSrcOnlyPlay)
            audioSrcOnlyPlay.Stop();
    }

    private AudioClip GetAudioEftRes(string strKey)
    {
        // An unknown key yields null instead of throwing.
        if (!m_dicAudioEftRes.ContainsKey(strKey))
        {
            return null;
        }
        return m_dicAudioEftRes[strKey];
    }

    public AudioClip LoadAudioEftRes(string strFileName)
    {
        // Checks the cache first. On a miss it loads from Resources and caches only a non-null
        // clip, so a missing file is looked up again on every call.
        AudioClip res = GetAudioEftRes(strFileName);
        if (res != null)
        {
            return res;
        }
        res = GetAudioFromResources(strFileName);
        if (res != null)
        {
            m_dicAudioEftRes.Add(strFileName, res);
        }
        return res;
    }

    public void PlayAtPoint(string strName, Vector3 vecPos, float fVolume)
    {
        if (!bTurnOnSoundEffect)
        {
            return;
        }
        AudioClip audioClip = LoadAudioEftRes(strName);
        if (audioClip == null)
        {
            return;
        }
        // PlayClipAtPoint plays through its own temporary source at the given world position, so
        // only the flag check above applies, not the effect sources' volumes.
        AudioSource.PlayClipAtPoint(audioClip, vecPos, fVolume);
    }

    public void StopAudioEffect()
    {
        // String-based StopCoroutine only stops coroutines that were started by name, which is how
        // PlayAudioEffectCor is started, so pending chained clips are cancelled.
        StopCoroutine("PlayAudioEffectCor");
        audioSrcPlayAndStop.Stop();
        audioSrcOnlyPlay.Stop();
    }

    public AudioClip StopAndPlayAudioEffect(string strName, float fVolume = 1.0f)
    {
        if (!bTurnOnSoundEffect)
        {
            return null;
        }
        AudioClip audioClip = LoadAudioEftRes(strName);
        if (audioClip == null)
        {
            return null;
        }
        // Current effects are stopped only after the clip is found, so an unknown name leaves
        // current sounds playing.
        StopAudioEffect();
        audioSrcPlayAndStop.PlayOneShot(audioClip, fVolume);
        return audioClip;
    }

    public AudioClip PlayAudioEffect(string strName, float fVolume = 1.0f)
    {
        if (!bTurnOnSoundEffect)
        {
            return null;
        }
        AudioClip audioClip = LoadAudioEftRes(strName);
        if (audioClip == null)
        {
            return null;
        }
        // Layers over whatever is already playing without stopping it.
        audioSrcOnlyPlay.PlayOneShot(audioClip, fVolume);
        return audioClip;
    }

    public AudioClip PlayAudioLoopEffect(string strName)
    {
        if (!bTurnOnSoundEffect)
        {
            return null;
        }
        AudioClip audioClip = LoadAudioEftRes(strName);
        if (audioClip == null)
        {
            return null;
        }
        // Keeps looping until the source is stopped, for example by StopAudioEffect; PlayOneShot
        // calls on the same source play on top of it.
        audioSrcOnlyPlay.clip = audioClip;
        audioSrcOnlyPlay.loop = true;
        audioSrcOnlyPlay.Play();
        return audioClip;
    }

    public AudioClip PlayAudioEffect(string audio1, string audio2, float fVolume = 1.0f)
    {
        if (!bTurnOnSoundEffect)
        {
            return null;
        }

        AudioClip audioClip1 = LoadAudioEftRes(audio1);
        if (audioClip1 == null)
        {
            return null;
        }
        // Stops earlier effects and pending chains first, then schedules audio2 after audio1's
        // length: a 1.2 s audio1 starts audio2 1.2 s later. audio2 goes through PlayAudioEffect,
        // so it is skipped if effects are switched off by then.
        StopAudioEffect();
        audioSrcOnlyPlay.PlayOneShot(audioClip1, fVolume);

        float dur1 = audioClip1.length;

        //延迟执行audio2，播放完audio1再播放audio2
        if (!string.IsNullOrEmpty(audio2))
        {
            string funcName = "PlayAudioEffectCor";
            ArrayList arglist = new ArrayList();
            arglist.Add(audio2);
            arglist.Add(dur1);
            arglist.Add(fVolume);
            StartCoroutine(funcName, arglist);
        }

        return audioClip1;
    }

    public AudioClip PlayAudioEffect(string audio1, string audio2, string audio3, float fVolume = 1.0f)
    {
        if (!bTurnOnSoundEffect)
        {
            return null;
        }
        AudioClip audioClip1 = LoadAudioEftRes(audio1);
        if (audioClip1 == null)
        {
            return null;
        }
        // Does not stop earlier effects. audio3 waits dur2 = length of audio1 + length of audio2,
        // for example 1.0 + 0.8 = 1.8 s. audio2's length comes from a direct Resources load and
        // counts as 0 when the clip is missing.
        float dur1 = audioClip1.length;

        AudioClip audioClip2 = GetAudioFromResources(audio2);
        float dur2 = dur1 + (audioClip2 != null ? audioClip2.length : 0f);

        audioSrcOnlyPlay.PlayOneShot(audioClip1, fVolume);

        //延迟执行audio2，播放完audio1再播放audio2
        if (!string.IsNullOrEmpty(audio2))
        {
            string funcName = "PlayAudioEffectCor";
            ArrayList arglist = new ArrayList();
            arglist.Add(audio2);
            arglist.Add(dur1);
            arglist.Add(fVolume);
            StartCoroutine(funcName, arglist);
        }
        if (!string.IsNullOrEmpty(audio3))
        {
            string funcName = "PlayAudioEffectCor";
            ArrayList arglist = new ArrayList();
            arglist.Add(audio3);
            arglist.Add(dur2);
            arglist.Add(fVolume);
            StartCoroutine(funcName, arglist);
        }
        return audioClip1;
    }

    /// <summary>
    /// Arguments arrive as name, delay, volume; the casts require the delay and the volume to be
    /// boxed floats.
    /// </summary>
    private IEnumerator PlayAudioEffectCor(ArrayList args)
    {
        string audio2 = args[0].ToString();
        float audio2DurTime = (float)args[1];
        float fVolume = (float)args[2];

        yield return new WaitForSeconds(audio2DurTime);

        PlayAudioEffect(audio2, fVolume);
    }

    public void OnPlayBGMFadeOut(float fTime)
    {
        m_fFadeOutDuration = fTime;
        m_fTimerFadeOut = 0.0f;

        // When no BGM source is playing, only the timers are reset. Otherwise the coroutine
        // restarts, so a second call starts over with the newly chosen source.
        int index = GetPlayingAudioSource();
        if (index == -1)
        {
            return;
        }
        m_audioFadeOut = audioSrcBGMList[index];

        StopCoroutine("PlayBGMFadeOut");
        StartCoroutine("PlayBGMFadeOut");
    }

    public void OnPlayBGMFadeIn(string strBGM, float fTime = 3.0f, bool bLoop = true)
    {
        m_strFadeInBGM = strBGM;
        m_fFadeInDuration = fTime;
        m_fTimerFadeIn = 0.0f;

        // Takes the first idle source. When every source is playing it falls back to index 0,
        // which PlayBGM then restarts.
        int index = GetStopingAudioSource();
        if (index == -1)
        {
            index = 0;
        }
        m_audioFadeIn = audioSrcBGMList[index];

        // Starts at volume 0 so the coroutine ramps up from silence.
        PlayBGM(strBGM, 0.0f, bLoop);

        StopCoroutine("PlayBGMFadeIn");
        StartCoroutine("PlayBGMFadeIn");
    }

    public void PlayBGM(string strName, float fVolume, bool bLoop)
    {
        AudioClip audioClip = LoadAudioBGMRes(strName);
        if (audioClip == null)
        {
            return;
        }
        m_audioFadeIn.clip = audioClip;
        // Stopping before Play restarts the clip from the beginning, even when it is the same
        // clip.
        m_audioFadeIn.Stop();
        m_audioFadeIn.loop = bLoop;
        m_audioFadeIn.volume = fVolume;
        m_audioFadeIn.Play();
    }

    /// <summary>
    /// Marks the name as playing for 0.05 s, so IsPlayingAudioEft returns true during that window.
    /// </summary>
    private IEnumerator CheckAudioEftOverlap(string strName)
    {
        AddPlayingAudioEft(strName);
        yield return new WaitForSeconds(0.05f);
        RemovePlayingAudioEft(strName);
    }

    private void ClearPlayingAudioEft()
    {
        StopCoroutine("CheckAudioEftOverlap");
        m_listPlayingAudioEft.Clear();
    }

    private void AddPlayingAudioEft(string strName)
    {
        m_listPlayingAudioEft.Add(strName);
    }

    private void RemovePlayingAudioEft(string strName)
    {
        m_listPlayingAudioEft.Remove(strName);
    }

    public bool IsPlayingAudioEft(string strName)
    {
        if (m_listPlayingAudioEft.Contains(strName))
        {
            return true;
        }
        return false;
    }

    private int GetPlayingAudioEftCount(string strName)
    {
        int iCount = 0;
        for (int i = 0; i < m_listPlayingAudioEft.Count; ++i)
        {
            if (strName == m_listPlayingAudioEft[i])
            {
                ++iCount;
            }
        }
        return iCount;
    }

    public void ClearAudioBGMRes()
    {
        m_dicAudioBGMRes.Clear();
    }

    /// <summary>
    /// Removes the clip from the cache and unloads it with Resources.UnloadAsset.
    /// </summary>
    private void RemoveAudioBGMRes(string strKey)
    {
        AudioClip audio = GetAudioBGMRes(strKey);
        if (audio == null)
        {
            return;
        }
        m_dicAudioBGMRes.Remove(strKey);
        m_strBuilder.Remove(0, m_strBuilder.Length);
        m_strBuilder.AppendFormat("Assets/BundleResources/Sound/BGM/{0}.mp3", strKey);
        Resources.UnloadAsset(audio);
    }

    private AudioClip GetAudioBGMRes(string strKey)
    {
        if (!m_dicAudioBGMRes.ContainsKey(strKey))
        {
            return null;
        }
        return m_dicAudioBGMRes[strKey];
    }

    private AudioClip LoadAudioBGMRes(string strFileName)
    {
        AudioClip res = GetAudioBGMRes(strFileName);
        if (res != null)
        {
            return res;
        }
        res = GetAudioFromResources(strFileName);
        if (res != null)
        {
            m_dicAudioBGMRes.Add(strFileName, res);
        }
        return res;
    }

    /// <summary>
    /// Ramps linearly from BgmVolume to 0, or holds 0 when BGM is off. With a 2 s fade, after 0.5 s
    /// the ratio is 0.25 and the volume is 0.5 + (0 − 0.5) × 0.25 = 0.375. Time.deltaTime does not
    /// advance while timeScale is 0, so this fade stalls during a pause, unlike the fade-in.
    /// </summary>
    private IEnumerator PlayBGMFadeOut()
    {
        float fRat = 0.0f;

        float fStartVol = BgmVolume;
        float fEndVol = 0f;

        if (!bTurnOnBGM)
        {
            fStartVol = 0f;
            fEndVol = 0f;
        }

        while (true)
        {
            fRat = m_fTimerFadeOut / m_fFadeOutDuration;
            if (fRat >= 1.0f)
            {
                m_fTimerFadeOut = 0.0f;
                m_audioFadeOut.volume = fEndVol;
                m_audioFadeOut.Stop();

                string bgmName = string.Empty;
                AudioClip audioClip = m_audioFadeOut.clip;
                if (audioClip != null && audioClip != m_audioFadeIn.clip)
                {
                    bgmName = audioClip.name;
                    // The faded-out clip is dropped from the cache and unloaded once it stops,
                    // unless the fade-in source plays the same clip.
                    RemoveAudioBGMRes(bgmName);
                }
                break;
            }
            m_audioFadeOut.volume = fStartVol + (fEndVol - fStartVol) * fRat;
            m_fTimerFadeOut += Time.deltaTime;
            yield return 0;
        }
    }

    /// <summary>
    /// Ramps from 0 to BgmVolume. With the default 3 s fade, after 1.5 s the volume is 0.25; when
    /// BGM is off it stays at 0.
    /// </summary>
    private IEnumerator PlayBGMFadeIn()
    {
        float fRat = 0.0f;

        float fStartVol = 0f;
        float fEndVol = BgmVolume;

        if (!bTurnOnBGM)
        {
            fStartVol = 0f;
            fEndVol = 0f;
        }

        while (true)
        {
            fRat = m_fTimerFadeIn / m_fFadeInDuration;
            if (fRat >= 1.0f)
            {
                m_fTimerFadeIn = 0.0f;
                m_audioFadeIn.volume = fEndVol;
                break;
            }
            m_audioFadeIn.volume = fStartVol + (fEndVol - fStartVol) * fRat;
            m_fTimerFadeIn += Time.unscaledDeltaTime;
            yield return 0;
        }
    }

    private int GetStopingAudioSource()
    {
        for (int i = 0; i < audioSrcBGMList.Length; ++i)
        {
            if (!audioSrcBGMList[i].isPlaying)
            {
                return i;
            }
        }
        return -1;
    }

    private int GetPlayingAudioSource()
    {
        for (int i = 0; i < audioSrcBGMList.Length; ++i)
        {
            if (audioSrcBGMList[i].isPlaying)
            {
                return i;
            }
        }
        return -1;
    }


    /// <summary>
    /// Both caches key on the bare clip name, which is loaded as "Musics/" + name, so "click" loads
    /// "Musics/click".
    /// </summary>
    private AudioClip GetAudioFromResources(string clipName)
    {
        return Resources.Load<AudioClip>("Musics/" + clipName);
    }

    public void OnGameReset()
    {
        // Empties the caches first, then stops every source.
        ClearAllSoundRes();
        StopAllAudioSource();
    }
}
