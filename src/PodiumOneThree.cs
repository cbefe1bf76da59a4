/*
 * Defines a component whose Start and Update do nothing.
 */
using UnityEngine;

public class PodiumOneThree : MonoBehaviour {

	void Start () {

      
	}
	
	void Update () {
	
	}
}
