/*
 * When this part hits Ground while its own hinge's breakForce is above 40, it disables the body
 * hinge if that hinge still exists.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Head_Rider_Script : MonoBehaviour {
	public HingeJoint2D Body_Hinge;
	public HingeJoint2D My_Hinge;

	void OnCollisionEnter2D(Collision2D target){
		if(target.gameObject.tag=="Ground"){
			if(My_Hinge.breakForce>40){
				if(Body_Hinge){
					Body_Hinge.enabled=false;
				}
			}
		}
	}	
}
