/*
 * Plays the given clip on this object's AudioSource, checks every frame until it stops, then
 * destroys the whole object.
 */
using UnityEngine;
using System.Collections;

public class SoundsPlayer : MonoBehaviour {
    private AudioSource au;

    public void Initialized(AudioClip tempSound)
    {
        this.au = this.gameObject.GetComponent<AudioSource>();
        this.au.clip = tempSound;

        StartCoroutine(PlaySound());
    }


    private IEnumerator PlaySound()
    {
        au.Play();

        while (au.isPlaying)
        {
            yield return 0;
        }

        Destroy(this.gameObject);
    }
}
