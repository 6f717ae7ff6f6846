/*
 * Holds the input flags that on-screen button press and release events set and clear, which
 * Player_Move_Script reads every physics step. Awake activates the Bike entry at Index and leaves
 * the other entries unchanged.
 */
using UnityEngine;

public class Player_Control_Script : MonoBehaviour {
	public int Index;
	public GameObject[] Bike;
	public bool Up,Down,Up_Speed,Stop_Speed;
	AudioSource Audio_Source;
	// Use this for initialization
	void Awake () {
		Audio_Source=GetComponent<AudioSource>();
		for(int i=0;i<Bike.Length;i++){
			if(i==Index){
				Bike[i].SetActive(true);
			}
		}
	}
	
	public void Up_Enter(){
		Up=true;
	}
	public void Up_Exit(){
		Up=false;
	}

	public void Down_Enter(){
		Down=true;
	}
	public void Down_Exit(){
		Down=false;
	}

	public void Up_Speed_Enter(){
		Up_Speed=true;
	}
	public void Up_Speed_Exit(){
		Up_Speed=false;
	}

	public void Stop_Speed_Enter(){
		Stop_Speed=true;
	}

	public void Stop_Speed_Exit(){
		Stop_Speed=false;
	}
}
