/*
 * Recycles instances of one prefab. The PoolObject getter pops an inactive instance, activates it
 * and records it as active. Assigning an instance to PoolObject deactivates it and pushes it back.
 * When no inactive instance is left, an uncapped pool creates a new one and a capped pool returns
 * null. Every new instance's IPooling component is given this pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class Pool {

	private GameObject poolObject;
	private List<GameObject> poolActive = new List<GameObject> ();
	private Stack<GameObject> poolInActive = new Stack<GameObject> ();
	
	/// <summary>
	/// When true, the pool never grows beyond the pre-instantiated instances.
	/// </summary>
	private bool capped;

	public Pool (GameObject obj)
	{
		this.poolObject = obj;
	}
	
	public Pool (GameObject obj, int preInstantiated) : this (obj)
	{
		for (int i = 0; i < preInstantiated; ++i)
		{
			GameObject temp = GameObject.Instantiate (this.poolObject) as GameObject;
			temp.hideFlags = HideFlags.HideInHierarchy;
			// "X(Clone)" becomes "X_0", "X_1" and so on.
			temp.name = temp.name.Replace ("(Clone)", "_" + i);
			
			IPooling [] pools = temp.GetComponents<IPooling> ();
			
			if (pools.Length > 0)
			{
				foreach (IPooling ip in pools)
				{
					ip.SetOwnPool (this);
				}
			}
			
			temp.SetActive (false);
			poolInActive.Push (temp);
		}
	}
	
	/// <summary>
	/// The cap is set after the base constructors run, so pre-instantiation happens either way.
	/// </summary>
	public Pool (GameObject obj, int preInstantiated, bool hardCapped) : this (obj, preInstantiated)
	{
		this.capped = hardCapped;
	}
	
	public GameObject PoolObject
	{
		get {
			if (poolInActive.Count > 0)
			{
				GameObject item = poolInActive.Pop ();
				item.SetActive (true);
				poolActive.Add (item);
				return item;
			}
			else
			{
				if (!capped)
				{
					return AddActive ();
				}
				else
				{
					return null;
				}
			}
		}
		// Values that are not in the active list are ignored, so returning the same instance twice
		// has no further effect.
		set {
			if (poolActive.Contains (value))
			{
				poolActive.Remove (value);
				value.SetActive (false);
				poolInActive.Push (value);
			}
		}
	}
	
	/// <summary>
	/// Instances created here stay active, keep their clone names, and give the pool only to the
	/// first IPooling component.
	/// </summary>
	private GameObject AddActive ()
	{
		GameObject temp = GameObject.Instantiate (this.poolObject) as GameObject;
		
		IPooling ip = temp.GetComponent<IPooling>();
		
		if (ip != null)
		{
			ip.SetOwnPool (this);
		}
		
		this.poolActive.Add (temp);
		return temp;
	}
}
