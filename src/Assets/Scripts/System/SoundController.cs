/*
 * Keeps one persistent audio controller, reached through the static instance set in Awake, with
 * two background sources and one UI source. Awake takes the sources by component order, reads the
 * saved volumes from PlayerPrefs and applies them with updateVolumEnble. The volume setters clamp,
 * save and reapply the value. quiet(true) zeroes every source's volume but leaves the stored
 * values alone, so quiet(false) restores them.
 */
using UnityEngine;

public class SoundController : MonoBehaviour
{
    public static SoundController instance;
    private bool _isPlaying = true;
    public bool isPlaying
    {
        get { return _isPlaying; }
    }
    private float _bgVolum = 1f;
    public float bgVolum
    {
        get { return _bgVolum; }
        set { 
            _bgVolum = value;
            // Clamps to the range 0 to 1 and snaps tiny values to zero: 1.5 becomes 1, and 0.005
            // or any negative value becomes 0.
            if (_bgVolum >= 1)
                _bgVolum = 1f;
            if (_bgVolum < 0.01f)
                _bgVolum = 0f;
            PlayerPrefs.SetFloat("sound_bg", _bgVolum);
            updateVolumEnble();
        }
    }
    private float _UIvolum = 1f;
    public float UIvolum
    {
        get { return _UIvolum; }
        set
        {
            _UIvolum = value;
            if (_UIvolum >= 1)
                _UIvolum = 1f;
            if (_UIvolum < 0.01f)
                _UIvolum = 0f;
            PlayerPrefs.SetFloat("sound_ui", _UIvolum);
            updateVolumEnble();
        }
    }
    private AudioSource _bgSource;
    private AudioSource _bgSource2;
    private AudioSource _uiSource;

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
        // Sources are taken by component order: the first is background, the second is UI and the
        // third is the second background layer.
        AudioSource[] srcs = GetComponents<AudioSource>();
        SimpleDebug.Assert(srcs.Length == 4, "AudioSource Length is not enough");
        _bgSource = srcs[0];
        _uiSource = srcs[1];
        _bgSource2 = srcs[2];
        _bgVolum = PlayerPrefs.GetFloat("sound_bg",1f);
        _UIvolum = PlayerPrefs.GetFloat("sound_ui",1f);
        updateVolumEnble();
    }

    public void playBG(string resName, bool loop = true)
    {
        playSoundBySource(_bgSource, resName, loop);
        // Starting the main track stops the second layer, so playBG2 has to come after playBG if
        // both should play.
        _bgSource2.Stop();
    }

    public void playBG2(string resName, bool loop = true)
    {
        playSoundBySource(_bgSource2, resName, loop);
    }

    private void playSoundBySource(AudioSource src, string resName, bool loop = true)
    {
        AudioClip clip = ResManager.instance.getRes(resName) as AudioClip;
        if (clip != null)
        {
            src.clip = clip;
            src.loop = loop;
            // A source disabled by a near-zero volume still takes the new clip and loop flag, but
            // it is not started here.
            if (src.enabled)
                src.Play();
            Debug.Log("play BG:" + resName);
        }
        else
            Debug.LogWarning("can not find sound:" + resName);
    }

    public void playUI(string resName)
    {
        if (_UIvolum <= 0)
            return;
        AudioClip clip = ResManager.instance.getRes(resName) as AudioClip;
        if (clip != null)
        {
            _uiSource.PlayOneShot(clip);
        }
        else
            Debug.LogWarning("can not find sound:"+resName);
    }

    public void playUI(AudioClip clip)
    {
        if (clip != null)
        {
            _uiSource.PlayOneShot(clip);
        }
    }

    public bool stopUIPlay()
    {
        _uiSource.Stop();
        return true;
    }

    public bool stopBGPlay()
    {
        _bgSource.Stop();
        return true;
    }

    public bool stopBGPlay2()
    {
        _bgSource2.Stop();
        return true;
    }

    public void quiet(bool isQuiet)
    {
        if (isQuiet)
        {
            _bgSource.volume = 0;
            _bgSource2.volume = 0;
            _uiSource.volume = 0;
        }
        else
            updateVolumEnble();
    }

    private void updateVolumEnble()
    {
        _bgSource.volume = _bgVolum;
        _bgSource2.volume = _bgVolum;
        _uiSource.volume = _UIvolum;
        // A stored volume of exactly 0.01 still disables its source, because the test is strictly
        // greater than 0.01.
        _bgSource.enabled = _bgVolum > 0.01f;
        _bgSource2.enabled = _bgVolum > 0.01f;
        _uiSource.enabled = _UIvolum > 0.01f;
    }
}
