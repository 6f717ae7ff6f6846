/*
 * Handles the in-level buttons for pause, resume, restart, home and a sound toggle. The sound
 * state persists in PlayerPrefs under Key_Sound, where a value above 0 means muted. Pause sets
 * Time.timeScale to 0, and every scene load first restores it to 1 so the next scene does not
 * start frozen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Game_Level_Script : MonoBehaviour
{
    public int My_Level;
    public static string Key_Sound = "Key_Sound";
    public static string Key_Level = "Key_Level";
    public GameObject Pause_pn;
    public Sprite []Sound_status;
    public Button Sound_bt;
    AudioSource Audio_Source;
    // Start is called before the first frame update
    void Start()
    {
        Audio_Source = GetComponent<AudioSource>();
        // Sound_status[0] is the muted icon and [1] the unmuted one; an unset key reads as 0, so
        // sound starts on.
        if (PlayerPrefs.GetInt(Key_Sound) > 0)
        {
            Sound_bt.image.sprite = Sound_status[0];
            Audio_Source.mute=true;
        }
        else
        {
            Sound_bt.image.sprite = Sound_status[1];
            Audio_Source.mute = false;
        }
    }
    public void Restart()
    {
        Time.timeScale = 1;
        SceneManager.LoadScene("Level" + My_Level);

    }

    public void Resume()
    {
        Time.timeScale = 1;
        Pause_pn.SetActive(false);
    }

    public void Pause()
    {
        Pause_pn.SetActive(true);
        Time.timeScale = 0;
    }

    public void Sound()
    {
        // Flips the stored flag and keeps the icon and mute state matching the mapping used in
        // Start.
        if (PlayerPrefs.GetInt(Key_Sound) > 0)
        {
            PlayerPrefs.SetInt(Key_Sound, 0);
            Sound_bt.image.sprite = Sound_status[1];
            Audio_Source.mute = false;

        }
        else
        {
            Sound_bt.image.sprite = Sound_status[0];
            PlayerPrefs.SetInt(Key_Sound, 1);
            Audio_Source.mute = true;
        }
    }

    public void Home()
    {
        Time.timeScale = 1;
        SceneManager.LoadScene("MenuLevel");
    }
}
