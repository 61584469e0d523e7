/*
 * Plays background music through the object's own AudioSource, and plays each effect through a
 * temporary AudioSource that is removed after its clip length. Clips come from a SoundList child
 * that Init looks up lazily before every play. The stored preferences read in Awake fill the
 * OPTION_BGM and OPTION_EFFECT flags that gate playback. BgmType records the loaded track, and
 * PS_BGM_MAX marks that no track is loaded. Instance stays null until Awake has run, since nothing
 * creates the object on demand.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SoundManager : MonoBehaviour
{

    private static SoundManager _instance;

    private SoundList csSndList;
    private AudioSource bgmSource;

    private float _soundPlayTime;   // 현재 음악 재생 길이 확인 할때 사용하는 변수
    private SoundBType _bgmType;
    private bool _toggleBgm = true;
    private bool _toggleEffect = true;

  
    void Awake()
    {
        _instance = this;
        bgmSource = GetComponent<AudioSource>();

        DontDestroyOnLoad(gameObject);

        // No track is loaded yet, so the first PlayBGM of any real type loads its clip.
        BgmType = SoundBType.PS_BGM_MAX;

        OPTION_BGM = true;
        OPTION_EFFECT = true;

        // The stored preferences replace the defaults set just above.
        OPTION_BGM = csPlayerPrefs.GetOptionBgm();
        OPTION_EFFECT = csPlayerPrefs.GetOptionEffect();

    }

    public static SoundManager Instance
    {
        get
        {
            return _instance;
        }
    }

    public void PauseBGM()
    {
        bgmSource.Pause();
    }

    /// <summary>
    /// Resumes the paused clip if the requested type is already loaded; otherwise it starts the new
    /// type looping.
    /// </summary>
    public void ResumeBGM(SoundBType type)
    {
        Init();

        if (!OPTION_BGM) return;

        if (BgmType != type)
        {
            PlayBGM(type, true);
        }else{
            bgmSource.Play();
        }
    }

    public void PlayBGM(SoundBType type, bool isLoop)
    {
        Init();

        if (!OPTION_BGM) return;

        // Asking again for the loaded type does nothing, so the track is not restarted and isLoop
        // is ignored.
        if (BgmType != type)
        {
            BgmType = type;
            bgmSource.clip = csSndList.getBgmClip(type);
            // Clip length in seconds.
            SoundPlayTime =  bgmSource.clip.length;
            bgmSource.loop = isLoop;
            bgmSource.pitch = 1.0f; // pitch 1로 초기화
            bgmSource.volume = 0.5f;

            bgmSource.Play();
        }
    }

    public void SoundPitch(float pitch)
    {
        bgmSource.pitch = pitch;
    }

    public void PlayEffect(SoundEType type)
    {
        Init();

        if (!OPTION_EFFECT) return;

        // Each call adds its own AudioSource, so overlapping effects do not cut each other off.
        AudioSource audioSource = this.gameObject.AddComponent<AudioSource>();
        AudioClip clip = csSndList.getEffectClip(type);
        audioSource.clip = clip;
        audioSource.PlayOneShot(clip);

        StartCoroutine(DestroyAudioSource(audioSource));
    }

    IEnumerator DestroyAudioSource(AudioSource audioSource)
    {
        yield return new WaitForSeconds(audioSource.clip.length);
        Destroy(audioSource);
        audioSource = null;
    }

    public void Stop()
    {
        // Resetting BgmType makes a later PlayBGM of the same type load and start it again.
        BgmType = SoundBType.PS_BGM_MAX;
        bgmSource.Stop();
    }

    /// <summary>
    /// Searches the children only while no SoundList has been found yet.
    /// </summary>
    void Init()
    {
        if (csSndList == null)
        {
            csSndList = this.gameObject.GetComponentInChildren<SoundList>();
        }
    }

    // -------------------------------------------------------- 
    // Note ::: 2014.04.22 last update
    // 용    도 : BGM 재생 옵션 on/off
    // -------------------------------------------------------- 

    public bool OPTION_BGM
    {
        // Turning the flag off does not stop music that is already playing; it only blocks later
        // PlayBGM and ResumeBGM calls.
        set
        {
            _toggleBgm = value;
        }
        get
        {
            return _toggleBgm;
        }
    }

    public bool OPTION_EFFECT
    {
        set
        {
            _toggleEffect = value;
        }
        get
        {
            return _toggleEffect;
        }
    }

    public float SoundPlayTime
    {
        set
        {
            _soundPlayTime = value;
        }
        get
        {
            return _soundPlayTime;
        }
    }

    public SoundBType BgmType
    {
        get
        {
            return _bgmType;
        }
        set
        {
            _bgmType = value;
        }
    }
}
