/*
 * Plays a random clip from sounds, either as the source's clip when the source is idle or as a
 * layered one-shot when overlapSounds is set; it can also play once in Start.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class RandomAudioSource : MonoBehaviour
{
    public AudioClip[] sounds;
    public Boolean overlapSounds;
    public Boolean playOnWake;

    public void Start()
    {
        if (playOnWake) {
            Play();
        }
    }

    public void Play() {
        AudioSource source = GetComponent<AudioSource>();

        // Without overlap, a request made while a clip is still playing is dropped.
        if (!source.isPlaying || overlapSounds)
        {
            // Integer Random.Range excludes the upper bound, so any index from 0 to Length-1 can
            // come up; sounds needs at least one clip.
            var sound = sounds[UnityEngine.Random.Range(0, sounds.Length)];
            if (overlapSounds)
            {
                // A one-shot plays beside the current sound; a new clip would restart the source.
                source.PlayOneShot(sound);
                return;
            }
            source.clip = sound;

            source.Play();
        }
    }
}
