/*
 * Plays game sound clips through two serialized audio sources, and every public method does
 * nothing when the player's sound setting in PlayerData is off. PlaySound and PlayDropSound layer
 * one-shot clips on the first source, while the per-source methods swap in a clip and restart that
 * source. The manager persists across scene loads.
 */
using System;
using UnityEngine;
using System.Collections;

public class AudioManager : Singleton<AudioManager>
{
    public AudioClip soundXp, soundOpenCase;
    public AudioClip soundDrop1, soundDrop2, soundDrop3, soundDrop4;
    public AudioClip soundMenuPositive, soundMenuNegative, soundScroll;
    public AudioClip soundMenu;
    public AudioClip soundDialogIn, soundDialogOut;
    public AudioClip soundChickenDead, soundChickenTap, soundChickenCoin;

    [Space]
    [SerializeField] AudioSource soundSource;
    [SerializeField] AudioSource soundSource2;

    protected override bool IsDontDestroyOnLoad => true;

    protected override void OnAwake()
    {
        base.OnAwake();
    }

    public void PlaySound(AudioClip audio)
    {
        if (Singleton<PlayerData>.Instance.Sound.Value)
        {
            StartCoroutine(PlayOneShotCoroutine(audio));
        }

    }

    IEnumerator PlayOneShotCoroutine(AudioClip audio) {
        // Delays playback by one frame, so the clip starts on the next frame rather than during
        // the caller's frame.
        yield return null;
        // Any exception from playing is discarded, so a failed play is silent.
        try
        {
            soundSource.PlayOneShot(audio);
        }
        catch (Exception)
        {
        }
    }

    public void PlaySoundFirstSource(AudioClip audio)
    {
        if (Singleton<PlayerData>.Instance.Sound.Value)
        {
            // Assigning the clip and calling Play stops whatever this source was playing, unlike
            // PlayOneShot, which overlaps sounds.
            soundSource.clip = audio;
            soundSource.Play();
        }
    }

    public void PlaySoundSecondSource(AudioClip audio)
    {
        if (Singleton<PlayerData>.Instance.Sound.Value)
        {
            soundSource2.clip = audio;
            soundSource2.Play();
        }
    }

    public void PlayDropSound(int rarity)
    {
        if (Singleton<PlayerData>.Instance.Sound.Value)
        {
            // Rarity below 3, including negatives, gives soundDrop1, 3 gives soundDrop2, 4 or 5
            // gives soundDrop3, and 6 or more gives soundDrop4; for example, rarity 5 plays
            // soundDrop3.
            if (rarity < 3)
            {
                soundSource.PlayOneShot(soundDrop1);
            }
            else if (rarity < 4)
            {
                soundSource.PlayOneShot(soundDrop2);
            }
            else if (rarity < 6)
            {
                soundSource.PlayOneShot(soundDrop3);
            }
            else
            {
                soundSource.PlayOneShot(soundDrop4);
            }
        }
    }
}
