/*
 * Plays pickup and explosion clips on two separate sources, so both can sound at once, gated by
 * the sound setting. Awake reads the settings once through GetSettings.
 */
using UnityEngine;

[System.Serializable]
public class audio_KarmaCube_Pickup : MonoBehaviour
{
    public AudioClip pickUpClip;
    public AudioClip explosionClip = null;
    public AudioSource Source1;
    public AudioSource Source2;

    public gui_store script_settings = null;
    public bool sound_on = true;
    public bool music_on = true;

    /// <summary>
    /// With no object named Settings or no gui_store on it, both flags default to true.
    /// </summary>
    public void GetSettings()
    {
        GameObject settings = GameObject.Find("Settings");
        script_settings = (gui_store)(settings ? settings.GetComponent(typeof(gui_store)) : null);
        sound_on = (!(script_settings) || script_settings.sound_on);
        music_on = (!(script_settings) || script_settings.music_on);
    }

    public void Awake()
    {
        this.GetSettings();
    }
    public void StartSound()
    {
        if (sound_on)
        {
            // A random volume from 0.2 to 0.4 on each pickup.
            Source1.volume = Random.Range(0.2f, 0.4f);
            Source1.clip = pickUpClip;
            Source1.Play();
        }
    }

    public void InPlace()
    {

    }

    public void DoExplosion()
    {
        if (sound_on)
        {
            Source2.volume = 0.8f;
            Source2.clip = explosionClip;
            Source2.Play();
        }
    }
}
