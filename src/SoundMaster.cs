/*
 * Central sound player: one shared instance plays three clips by number and mutes or unmutes them
 * together, keeping the flag in the saver singleton and showing img1 while muted.
 */
using UnityEngine;

public class SoundMaster : MonoBehaviour {

    public static SoundMaster soundInstance;

    public GameObject img1;

    public AudioSource breakAudio;
    public AudioSource clickAudio;
    public AudioSource upgAudio;

    private bool soundEnabled = true;

    /// <summary>
    /// Reads saver.saveData, so saver's Awake must have run first; ResetSave calls this again to
    /// reapply the restored setting.
    /// </summary>
    public void Start()
    {
        soundInstance = this;
        soundEnabled = saver.saveData.volume;
        if (soundEnabled)
        {
            breakAudio.volume = 1;
            clickAudio.volume = 1;
            upgAudio.volume = 1;
            img1.SetActive(false);
        }
        else
        {
            breakAudio.volume = 0;
            clickAudio.volume = 0;
            upgAudio.volume = 0;
            img1.SetActive(true);
        }
    }
    public void SoundCall(int num)
    {
        // 1 is break, 2 is click and 3 is upgrade; any other number plays nothing.
        switch (num)
        {
            case 1:
                breakAudio.Play();
                break;
            case 2:
                clickAudio.Play();
                break;
            case 3:
                upgAudio.Play();
                break;
        }
    }
    public void VolumeAll()
    {
        soundEnabled = !soundEnabled;
        // Only the saver field is updated; the setting reaches disk on the saver's next Save.
        saver.saveData.volume = soundEnabled;
        if (soundEnabled)
        {
            breakAudio.volume = 1;
            clickAudio.volume = 1;
            upgAudio.volume = 1;
            img1.SetActive(false);
        }
        else
        {
            breakAudio.volume = 0;
            clickAudio.volume = 0;
            upgAudio.volume = 0;
            img1.SetActive(true);
        }
    }
}
