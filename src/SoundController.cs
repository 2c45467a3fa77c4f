/*
 * Plays sound effects and background music through two AudioSources, with a cooldown for each
 * effect and suppression of repeated BGM requests. Update counts soundFrame down every frame, and
 * PlaySoundEffect refuses an effect whose counter is still running.
 */
using UnityEngine;

public class SoundController : MonoBehaviour
{
    [SerializeField]
    private AudioClip[] soundEffects = new AudioClip[128];
    [SerializeField]
    private AudioClip[] bgms = new AudioClip[8];
    [SerializeField]
    private AudioSource soundEffectSource;
    [SerializeField]
    private AudioSource bgmSource;
    /// <summary>
    /// Frames left before each effect may play again; 0 means ready.
    /// </summary>
    private int[] soundFrame = new int[128];
    private int beforeNumber = -1;
    private void Start()
    {
        for (int i = 0; i < 128; i++)
        {
            soundFrame[i] = 0;
        }
    }
    private void Update()
    {
        for (int i = 0; i < 128; i++)
        {
            if (soundFrame[i] > 0)
            {
                soundFrame[i]--;
            }
        }
    }
    public void PlaySoundEffect(int number)
    {
        if (soundEffects[number] == null)
        {
            return;
        }
        // if 前のプレイ音がなければ
        if (soundFrame[number] > 0)
        {
            return;
        }
        // After a play, the same effect is ignored for the next six Update frames, so repeated
        // requests in the same frame do not stack.
        soundFrame[number] = 6;
        soundEffectSource.PlayOneShot(soundEffects[number]);
    }
    public void PlayBgm(int number)
    {
        if (bgms[number] == null)
        {
            return;
        }
        // Requesting the track already playing does nothing, so it continues instead of
        // restarting; StopBgm clears beforeNumber so the same track can start again.
        if (beforeNumber == number)
        {
            return;
        }
        bgmSource.clip = bgms[number];
        bgmSource.Play();
        beforeNumber = number;
    }
    public void StopBgm()
    {
        bgmSource.Stop();
        beforeNumber = -1;
        bgmSource.time = 0;
    }
    public void SetBgmVolume(int volume)
    {
        // Volume is a 0 to 100 percentage: 75 becomes 0.75.
        bgmSource.volume = volume * 0.01f;
    }
    public void SetSeVolume(int volume)
    {
        soundEffectSource.volume = volume * 0.01f;
    }
    public int GetBeforeNumber()
    {
        return beforeNumber;
    }
}
