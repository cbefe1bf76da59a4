/*
 * Fires a projectile from the nozzle and plays the attached animation on Space, ignoring presses
 * while that animation is still playing.
 */
using UnityEngine;

public class TankWeaponController : MonoBehaviour {

	public TankProjectile ProjectilePrefab;
	public Transform Nozzle;

    private Animation _animation;

	void Awake () {
	    _animation = GetComponent<Animation>();
	}
	
	// Update is called once per frame
	void Update () {
	    if (!(_animation.isPlaying))
	    {
	        if (Input.GetKeyDown(KeyCode.Space))
	        {
	            _animation.Play();
	            //projectile
	            Instantiate(ProjectilePrefab,Nozzle.position,Nozzle.rotation);
	        }
	    }
	}
}
