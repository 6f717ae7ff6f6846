/*
 * Runs the main menu. Start copies the stored sound flag to the button sprite and to the
 * AudioSource mute, and paints the rating stars from the stored star count. The button handlers
 * toggle sound, load the level menu, open and close the rating panel, and store a rating in
 * PlayerPrefs, so the next Start shows the same state.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Game_Menu_Script : MonoBehaviour {
	public Sprite[] Sound_status;
	public Button Sound_bt;
	AudioSource Audio_Source;

	public static string Key_Star="Key_Star";
	public Sprite[] Star;
	public Image[] _Star;
	public GameObject Rate_im;
	// Use this for initialization
	void Start () {
		Audio_Source=GetComponent<AudioSource>();
		// A stored value above zero means muted, and Sound_status[0] is the muted sprite.
		if(PlayerPrefs.GetInt(Game_Level_Script.Key_Sound)>0){
			Sound_bt.image.sprite=Sound_status[0];
			Audio_Source.mute=true;
		}else{
			Sound_bt.image.sprite=Sound_status[1];
			Audio_Source.mute=false;
		}
		for(int i=0;i<_Star.Length;i++){
			// Star i is filled when i is below the stored count, so with 3 stored, stars 0 to 2
			// get Star[0].
			if(i<PlayerPrefs.GetInt(Key_Star)){
				_Star[i].sprite=Star[0];
			}else{
				_Star[i].sprite=Star[1];
			}
		}
	}

	public void Sound(){
		if(PlayerPrefs.GetInt(Game_Level_Script.Key_Sound)>0){
			PlayerPrefs.SetInt(Game_Level_Script.Key_Sound,0);
			Sound_bt.image.sprite=Sound_status[1];
			Audio_Source.mute=false;
		}else{
			Sound_bt.image.sprite=Sound_status[0];
			PlayerPrefs.SetInt(Game_Level_Script.Key_Sound,1);
			Audio_Source.mute=true;
		}
	}

	public void Play(){
		SceneManager.LoadScene("MenuLevel");
	}

	public void Rate(GameObject Rate_pn){
		Rate_pn.SetActive(true);
		Rate_im.SetActive(false);
	}

	public void Rate_Star(int index){
		PlayerPrefs.SetInt (Key_Star, index);
		for(int i=0;i<_Star.Length;i++){
			if(i<PlayerPrefs.GetInt(Key_Star)){
				_Star[i].sprite=Star[0];
			}else{
				_Star[i].sprite=Star[1];
			}
		}
		// A rating of 4 or more also shows Rate_im and calls RateGame.
		if(index>=4){
			Rate_im.SetActive(true);
			ConstantSdk.sdkControl.RateGame();
		}
	}

	public void Exit(GameObject Rate_pn){
		Rate_pn.SetActive(false);
	}
}
