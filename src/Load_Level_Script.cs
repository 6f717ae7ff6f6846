/*
 * Sets the level menu's mute from the stored sound flag, unlocks level buttons up to the stored
 * Key_Level, and loads a level only if it is at most one past that value.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Load_Level_Script : MonoBehaviour {
	public GameObject[] Level_Txt;
	public GameObject[] Lock_Level;
	AudioSource Audio_Source;
	// Use this for initialization
	void Start () {
		Audio_Source=GetComponent<AudioSource>();
		if(PlayerPrefs.GetInt(Game_Level_Script.Key_Sound)>0){
			Audio_Source.mute=true;
		}else{
			Audio_Source.mute=false;
		}

		// The loop starts at 1, so entry 0 stays as the scene set it.
		for(int i=1;i<Level_Txt.Length;i++){
			if(i<=PlayerPrefs.GetInt(Game_Level_Script.Key_Level)){
				Lock_Level[i].SetActive(false);
				Level_Txt[i].SetActive(true);
			}
		}
	}

	public void Load_Level(int Level){
		// With 2 stored, levels 1 to 3 can be loaded.
		if (Level <= PlayerPrefs.GetInt (Game_Level_Script.Key_Level) + 1) {
			SceneManager.LoadScene("Level" + Level);
		}
	}

	public void Exit(){
		SceneManager.LoadScene("MainMenu");
	}
}
