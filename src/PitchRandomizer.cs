/*
 * Sets the AudioSource pitch to pitchCurve sampled at a random point between 0 and 1.
 */
using UnityEngine;
using System;

public class PitchRandomizer : MonoBehaviour
{
    public AnimationCurve pitchCurve;

    public void RandomizePitch()
    {
        AudioSource source = GetComponent<AudioSource>();
        source.pitch = pitchCurve.Evaluate(UnityEngine.Random.value);
    }
}
