/*
 * Base for item behaviours. It caches the item's transform, rigidbody and collider on first use
 * and forwards the item's activation events to overridable hooks that track isActive. Awake hooks
 * these up only when both LevelItemBase and I_LevelItem are present, so a subclass that overrides
 * Awake must call base.Awake before it uses itemBase.
 */
using UnityEngine;

public class ItemBehaviour : MonoBehaviour
{
	protected LevelItemBase itemBase;
	protected I_LevelItem levelItem;

	Transform _tr;
	protected Transform tr
	{
		get
		{
			if(_tr == null)
			{
				_tr = transform;
			}
			return _tr;
		}
	}

	Rigidbody _rb;
	protected Rigidbody rb
	{
		get
		{
			if(_rb == null)
			{
				_rb = GetComponent<Rigidbody>();
			}
			return _rb;
		}
	}

	Collider _col;
	protected Collider col
	{
		get
		{
			if(_col == null)
			{
				_col = GetComponent<Collider>();
			}
			return _col;
		}
	}

	protected bool isOwner
	{
		get
		{
			return itemBase.isOwner;
		}
	}

	protected bool isActive;

	protected virtual void Awake()
	{
		itemBase = GetComponent<LevelItemBase>();
		levelItem = GetComponent<I_LevelItem>();
		if(itemBase == null || levelItem == null)
			return;
		itemBase.objectActivated += objectActivated;
		itemBase.objectDeactivated += objectDeactivated;
		itemBase.objectActivated_owner += objectActivated_Owner;
	}

	protected virtual void objectActivated()
	{
		isActive = true;
	}

	/// <summary>
	/// Owner-side activation; the base ignores the velocity and direction and only marks the item
	/// active.
	/// </summary>
	protected virtual void objectActivated_Owner(Vector3 velocity, bool forward)
	{
		isActive = true;
	}

	protected virtual void objectDeactivated()
	{
		isActive = false;
	}
}
