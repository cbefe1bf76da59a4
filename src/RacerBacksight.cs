/*
 * Keeps lists of attack items and racers inside this object's trigger collider, adding them on
 * trigger enter and removing them on exit. The query methods then prune entries that were
 * destroyed or lie more than 50 units from a given position. Both queries share the scratch
 * distance fields.
 */
using UnityEngine;
using System.Collections.Generic;

public class RacerBacksight : MonoBehaviour
{
	public Transform closestItem;
	public Racer closestEnemy;
	private List<Racer> racerInSight;
	private List<Transform> attackItemsInSight;
	
	// Use this for initialization
	private void Start()
	{
		closestItem = null;
		closestEnemy = null;
		attackItemsInSight = new List<Transform>();
		racerInSight = new List<Racer>();
	}

	private void OnTriggerEnter(Collider other)
	{
		if(other.CompareTag("spawnedItem"))
		{
			LevelItemBase item = other.GetComponent<LevelItemBase>();
			if(item != null)
			{
				if(item.itemType == ItemType.standardWeapon || item.itemType == ItemType.frisbee)
				{
					// A collider that enters twice is added twice, and each exit removes only one
					// copy.
					attackItemsInSight.Add(other.transform);
				}
			}
		}
		
		if(other.CompareTag("Player"))
		{
			Racer racer = other.GetComponent<Racer>();
			if(racer != null)
			{
				racerInSight.Add(racer);
			}
		}
	}

	private void OnTriggerExit(Collider other)
	{
		if(other.CompareTag("spawnedItem"))
		{
			LevelItemBase item = other.GetComponent<LevelItemBase>();
			if(item != null)
			{
				if(item.itemType == ItemType.standardWeapon || item.itemType == ItemType.frisbee)
				{
					attackItemsInSight.Remove(other.transform);
				}
			}
		}
		
		if(other.CompareTag("Player"))
		{
			Racer racer = other.GetComponent<Racer>();
			if(racer != null)
			{
				racerInSight.Remove(racer);
			}
		}
	}
	
	public bool isRacerInSight()
	{
		// True only when the list holds two or more racers.
		return racerInSight.Count > 1;
	}
	
	private float _shortestDistance;
	private Transform _tr;
	private float _distance;
	private Transform _result;
	public Transform getEnemyItem(Vector3 racerPosition)
	{
		_shortestDistance = float.MaxValue;
		_tr = null;
		
		int count = attackItemsInSight.Count;
		// Walks backwards so that removing an entry does not shift the entries still to be
		// visited.
		for(int i = count - 1; i >= 0; --i)
		{
			_tr = attackItemsInSight[i];
			_distance = _tr == null ? float.MaxValue : (_tr.position - racerPosition).sqrMagnitude;
			// 2500 is compared with the squared distance, so the cutoff is 50 units: an item 30
			// units away (900) is kept, one 60 units away (3600) is removed.
			if(_tr == null || _distance > 2500f)
			{
				attackItemsInSight.Remove(_tr);
				continue;
			}
			if(_distance < _shortestDistance)
			{
				_shortestDistance = _distance;
				closestItem = _tr;
			}
		}
		_result = closestItem;
		// Cleared after each call so the next search does not start from this result.
		closestItem = null;
		return _result;
	}
	
	private Racer _temp;
	private Racer _resultRacer;
	private Racer getClosestEnemy(Vector3 racerPosition)
	{
		_shortestDistance = float.MaxValue;
		_temp = null;
		
		int count = racerInSight.Count;
		for(int i = count - 1; i >= 0; --i)
		{
			_temp = racerInSight[i];
			_distance = _temp == null ? float.MaxValue : (_temp.Tr.position - racerPosition).sqrMagnitude;
			if(_temp == null || _distance > 2500f)
			{
				racerInSight.Remove(_temp);
				continue;
			}
			if(_distance < _shortestDistance)
			{
				_shortestDistance = _distance;
				closestEnemy = _temp;
			}
		}
		_resultRacer = closestEnemy;
		closestEnemy = null;
		return _resultRacer;
	}
	
	public Racer[] getRacersInSight(Vector3 racerPosition)
	{
		// Called only to prune destroyed and distant racers from the list; the nearest-enemy
		// result is discarded.
		getClosestEnemy(racerPosition);
		return racerInSight.ToArray();
	}
}
