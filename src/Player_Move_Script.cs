/*
 * Drives a 2D bike each physics step. While the rider's hand and foot hinges are enabled and no
 * result is set, Run turns keys K, M, J and L, or the Player_Control_Script flags, into rear-wheel
 * motor speed, braking and body torque. The player loses when those hinges are disabled or the
 * body drops below Dis_y, and wins on entering a trigger tagged Win. Each outcome shows an
 * interstitial ad and then opens its panel through Wait.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class Player_Move_Script : MonoBehaviour {
	public WheelJoint2D Fontwheel;
	public HingeJoint2D Backwheel;

	public Rigidbody2D Fontwheel_bd;
	public Rigidbody2D Backwheel_bd;
	public HingeJoint2D Body_Rider;
	public HingeJoint2D Hand_Rider;
	public HingeJoint2D Foot_Rider;
	Rigidbody2D My_body;

	public float MaxSpeed;
	public float Force;
	public float Vel;
	float Speed;

	public float Dis_y;

	bool Win,Lose;
	public GameObject Bikes;
	public GameObject Win_pn,Lose_pn;
	public GameObject Game_control;
	bool CheckRun=true;

	public AudioClip Sound_Play,Sound_Destroy;
	AudioSource Audio_Source;

	public SDK.Api.InterstitialAdControl interAdControl;
	// Use this for initialization
	void Start () {
		My_body=GetComponent<Rigidbody2D>();
		Audio_Source=GetComponent<AudioSource>();
		Audio_Source.clip=Sound_Play;
		Audio_Source.Play();

		interAdControl = new SDK.Api.InterstitialAdControl();
		interAdControl.setAdListener();
	}
	
	void FixedUpdate(){
		if(Hand_Rider.enabled&&Foot_Rider.enabled&&!Win&&!Lose){
			Run();
		}else{
			// The Win and Lose flags make this branch run once, so the sound, panel and ad are not
			// repeated.
			if(!Win&&!Lose){
				Lose=true;
				Audio_Source.loop=false;
				Audio_Source.clip=Sound_Destroy;
				Audio_Source.Play();
				StartCoroutine(Wait(Lose_pn));
				interAdControl.loadAndShowAds("game_over");
			}
		}
		Check_Win_Lose();
	}
	void Run(){
		if((Input.GetKey(KeyCode.K))||(Bikes.GetComponent<Player_Control_Script>().Up_Speed)){
			// Speed moves by Vel each step and can pass -MaxSpeed for one step: with MaxSpeed 1000
			// and Vel 20, -990 becomes -1010, and the next step clamps it to -1000.
			if(Speed>-MaxSpeed){
				Speed=Speed-Vel;
			}else{
				Speed=-MaxSpeed;
			}
			CheckRun=true;
			// JointMotor2D is a struct, so it is copied, changed and assigned back.
			JointMotor2D motor=Backwheel.motor;
			motor.motorSpeed=Speed;
			Backwheel.motor=motor;

		}
		if((Input.GetKey(KeyCode.M))||(Bikes.GetComponent<Player_Control_Script>().Stop_Speed)){
			Speed=0;
			CheckRun=true;
			JointMotor2D motor=Backwheel.motor;
			motor.motorSpeed=Speed;
			Backwheel.motor=motor;
			Fontwheel.motor=motor;

		}
		if((Input.GetKeyUp(KeyCode.K))||(Input.GetKeyUp(KeyCode.M))||((!Input.GetKey(KeyCode.K))&&(!Input.GetKey(KeyCode.M))&&(!Bikes.GetComponent<Player_Control_Script>().Up_Speed)&&(!Bikes.GetComponent<Player_Control_Script>().Stop_Speed))){
			CheckRun=false;
		}
		if(!CheckRun){
			// With no drive or brake input, Speed is taken from the rear wheel's motion so the
			// next press continues from it (a velocity.x of 5 gives -500). The motors are also
			// released.
			Speed=-Backwheel_bd.velocity.x*100;
			Backwheel.useMotor=false;
			Fontwheel.useMotor=false;
		}
		if((Input.GetKey(KeyCode.J))||(Bikes.GetComponent<Player_Control_Script>().Up)){
			if(Body_Rider){
				// Setting min and max to the same angle holds the rider at -24 degrees; L uses 12,
				// and releasing both returns the rider to 0.
				JointAngleLimits2D limit=Body_Rider.limits;
				limit.max=-24;
				limit.min=-24;
				Body_Rider.limits=limit;

			}

			// Torque is applied only while the front wheel is no more than 0.5 units behind the
			// rear wheel in x.
			if(Fontwheel_bd.gameObject.transform.position.x>=Backwheel_bd.gameObject.transform.position.x-0.5f){
				My_body.AddTorque(Force);
			}
			Backwheel.useMotor=false;
			Fontwheel.useMotor=false;
		}

		if((Input.GetKey(KeyCode.L))||(Bikes.GetComponent<Player_Control_Script>().Down)){
			if(Body_Rider){
				JointAngleLimits2D limit=Body_Rider.limits;
				limit.max=12;
				limit.min=12;
				Body_Rider.limits=limit;
			}

			if(Fontwheel_bd.gameObject.transform.position.x>=Backwheel_bd.gameObject.transform.position.x-0.5f){
				My_body.AddTorque(-Force);
			}
			Backwheel.useMotor=false;
			Fontwheel.useMotor=false;
		}
		if((Input.GetKeyUp(KeyCode.J))||(Input.GetKeyUp(KeyCode.L))||((!Input.GetKey(KeyCode.J))&&(!Input.GetKey(KeyCode.L))&&(!Bikes.GetComponent<Player_Control_Script>().Up)&&(!Bikes.GetComponent<Player_Control_Script>().Down))){
			if(Body_Rider){
				JointAngleLimits2D limit=Body_Rider.limits;
				limit.max=0;
				limit.min=0;
				Body_Rider.limits=limit;
			}
		}
		// Once the body hinge is destroyed or disabled, turning off the hand and foot hinges sends
		// the next FixedUpdate into the lose branch.
		if(Hand_Rider||Foot_Rider){
			if(!Body_Rider||!Body_Rider.enabled){
				Hand_Rider.enabled=false;
				Foot_Rider.enabled=false;
			}
		}
	}

	void Check_Win_Lose(){
		if(transform.position.y<Dis_y){
			if(!Win&&!Lose){
				Lose=true;
				StartCoroutine(Wait(Lose_pn));
				interAdControl.loadAndShowAds("game_over");
			}
		}
	}
	void OnTriggerEnter2D(Collider2D target){
		if(target.tag=="Win"){
			if(!Lose){
				Win=true;
				interAdControl.loadAndShowAds("win_game");
				// The unlocked level rises by one only while it is below this level's My_Level, so
				// replaying an earlier level changes nothing.
				if(PlayerPrefs.GetInt(Game_Level_Script.Key_Level)<Game_control.GetComponent<Game_Level_Script>().My_Level){
					PlayerPrefs.SetInt(Game_Level_Script.Key_Level,PlayerPrefs.GetInt(Game_Level_Script.Key_Level)+1);
				}
				StartCoroutine(Wait(Win_pn));
			}
		}
	}

	IEnumerator Wait(GameObject Target){
		// Shows the panel after 2 seconds; after a win, it loads the level menu 3 seconds later.
		yield return new WaitForSeconds(2);
		Target.SetActive(true);
		if(Win){
			yield return new WaitForSeconds(3);
			SceneManager.LoadScene("MenuLevel");
		}

	}
}
