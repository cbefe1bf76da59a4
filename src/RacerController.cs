/*
 * Base for racer input sources: each virtual query returns a neutral default (no steering,
 * braking, drifting, item or boost use), so a subclass overrides only the inputs it supplies.
 */
using UnityEngine;

public abstract class RacerController : MonoBehaviour
{
	public virtual float getSteeringDirection()	{ return 0f; }
	public virtual bool getBrake()				{ return false; }
	public virtual int getDriftDirection()		{ return 0; }
	public virtual bool getUseItem(PickUpItem item, out bool forward)
	{
		forward = true;
		return false;
		
	}
	public virtual bool getUseSpecialItem()		{ return false; }
	public virtual bool getUsePersonalBoost()	{ return false; }
	public virtual bool getStopPersonalBoost()	{ return false; }
	public virtual bool getRecover()			{ return false; }
	public virtual bool getDriftPress()			{ return false; }
}
