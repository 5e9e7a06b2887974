/*
 * Plays the attached audio source at half volume on wake.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(AudioSource))]
public class audio_CreditsMusic : MonoBehaviour
{
    public void Awake()
    {
        audio.volume = 0.5f;
        audio.Play();
    }
}
