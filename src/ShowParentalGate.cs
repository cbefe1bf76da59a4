using UnityEngine;

public class ShowParentalGate : MonoBehaviour {

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// This needs a collider on this object to receive the click. Both gate outcomes only log.
	/// </summary>
	void OnMouseUp()
	{
		WKParentalGate.Show ("Canvas",
		() => {Debug.Log("ChildProtection SUCCESS block.");},
		() => {Debug.Log("ChildProtection FAILURE block.");});
	}
} 
