/*
 * Persistent sound player that outlives scene loads and exposes itself statically. Each On* method
 * loads one clip by fixed index into the single AudioSource and plays it, replacing any clip
 * already playing.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundsManage : MonoBehaviour
{
    public static SoundsManage _SoundsManage;
    /// <summary>
    /// Indexed 0 to 6 by the On* methods, so it needs at least seven clips.
    /// </summary>
    public AudioClip[] sounds;
    public AudioSource au;
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        _SoundsManage = this;
        au = gameObject.GetComponent<AudioSource>();
    }

    public void OnButton()
    {
        au.clip = sounds[0];
        au.Play();
    }

    public void OnBuy()
    {
        au.clip = sounds[1];
        au.Play();

    }

    public void OnEquip()
    {
        au.clip = sounds[2];
        au.Play();

    }

    public void OnNextPanel()
    {
        au.clip = sounds[3];
        au.Play();

    }

    public void OnCountDown()
    {
        au.clip = sounds[4];
        au.Play();

    }

    public void OnLevel()
    {
        au.clip = sounds[5];
        au.Play();
    }

    public void OnSkill()
    {
        au.clip = sounds[6];
        au.Play();

    }
}
