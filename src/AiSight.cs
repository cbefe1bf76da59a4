/*
 * Sensor on a trigger collider that sorts what enters it by tag into lists of pickup items, traps
 * and dangerous objects, boost pads and racers; leaving the trigger removes them again. Queries
 * return the nearest matching position, or Vector3.zero when nothing matches, and prune stale
 * entries as they go. In network games nothing is added, though exits still try to remove. Scratch
 * results live in shared fields, so each query overwrites the previous one's values.
 */
using UnityEngine;
using System.Collections.Generic;



public class AiSight : MonoBehaviour
{
    public Vector3 closestPickupItem;
    public Vector3 closestItem;
    public Vector3 closestEnemy;
    public Vector3 closestBoostpad;
    List<ItemObject> itemsInSight;
    List<GameObject> trapsInSight;
    List<BoostPad> boostpadInSight;
    List<Racer> racerInSight;
    List<GameObject> dangerousObjectsInSight;

    ItemObject _item;
    float _shortestDistance;
    Vector3 _result;
    float _distance;
    Vector3 _hitRacerPosition;
    float _distanceToClosestHitRacer;
    Racer _racerToCheck;
    GameObject _trap;
    int _iMax;
    void Start()
    {
        closestPickupItem = Vector3.zero;
        closestItem = Vector3.zero;
        closestEnemy = Vector3.zero;
        itemsInSight = new List<ItemObject>();
        trapsInSight = new List<GameObject>();
        boostpadInSight = new List<BoostPad>();
        dangerousObjectsInSight = new List<GameObject>();
        racerInSight = new List<Racer>();
    }

    void Update()
    {

    }
    void OnTriggerEnter(Collider other)
    {
        // Entries are added only outside network games. The exit handler has no such check, but
        // its removals find nothing to remove.
        if (WK_NetworkInfo.isNetworkGame)
        {
            return;
        }
        if (other.CompareTag("pickupItem"))
        {
            // Items that are already respawning when they enter are ignored.
            ItemObject _item = other.GetComponent<ItemObject>();
            if (_item != null) 
            {
                if (!_item.isRespawning) 
                {
                    itemsInSight.Add(_item);
                }
            }
        }
        else if (other.CompareTag("spawnedItem"))
        {
            LevelItemBase _item = other.GetComponent<LevelItemBase>();
            if (_item != null)
            {
                // A waterbomb counts both as a trap and as dangerous; a standard weapon counts
                // only as dangerous.
                if (_item.itemType == ItemType.waterbomb)
                {
                    trapsInSight.Add(other.gameObject);
                    dangerousObjectsInSight.Add(other.gameObject);
                }
                else if (_item.itemType == ItemType.standardWeapon)
                {
                    dangerousObjectsInSight.Add(other.gameObject);
                }
            }
        }
        else if (other.CompareTag("boostPad"))
        {
            BoostPad _item = other.GetComponent<BoostPad>();
            if (_item != null)
            {
                boostpadInSight.Add(_item);
            }
        }
        else if (other.CompareTag("Player"))
        {
            Racer _item = other.GetComponent<Racer>();
            if (_item != null)
            {
                racerInSight.Add(_item);
            }
        }



    }
    void OnTriggerExit(Collider other)
    {

        if (other.CompareTag("pickupItem"))
        {
            ItemObject _item = other.GetComponent<ItemObject>();
            if (_item != null)
            {

                itemsInSight.Remove(_item);
            }
        }
        else if (other.CompareTag("spawnedItem"))
        {
            LevelItemBase _item = other.GetComponent<LevelItemBase>();
            if (_item != null)
            {
                if (_item.itemType == ItemType.waterbomb)
                {
                    trapsInSight.Remove(other.gameObject);
                    dangerousObjectsInSight.Remove(other.gameObject);
                }
                else if (_item.itemType == ItemType.standardWeapon)
                {
                    dangerousObjectsInSight.Remove(other.gameObject);
                }
            }
        }
        else if (other.CompareTag("boostPad"))
        {
            BoostPad _item = other.GetComponent<BoostPad>();
            if (_item != null)
            {
                boostpadInSight.Remove(_item);
            }
        }
        else if (other.CompareTag("Player"))
        {
            Racer _item = other.GetComponent<Racer>();
            if (_item != null)
            {
                racerInSight.Remove(_item);
            }
        }



    }
    /// <summary>
    /// Read-once getter: returns the stored value and resets it to zero, so a second call returns
    /// zero until the field is set again.
    /// </summary>
    public Vector3 getPickupItem()
    {
        Vector3 _return = closestPickupItem;
        closestPickupItem = Vector3.zero;

        return _return;
    }

    public Vector3 getPickupItem(Vector3 racerPosition)
    {
        if (itemsInSight.Count < 0)
        {
            return Vector3.zero;
        }
        else
        {
            // With one item that is not respawning it is returned directly.
            if (itemsInSight.Count == 1 && !itemsInSight[0].isRespawning)
            {
                return itemsInSight[0].tr.position;
            }

            _shortestDistance = float.MaxValue;
            _item = null;
            _iMax = itemsInSight.Count;
            _result = Vector3.zero;
            // Runs backwards so that removing respawning items does not skip the entry after each
            // removal.
            for (int i = _iMax - 1; i >= 0; i--)
            {
                _item = itemsInSight[i];
                if (_item.isRespawning)
                {
                    itemsInSight.Remove(_item);
                }
                else
                {
                    _distance = (_item.tr.position - racerPosition).sqrMagnitude;
                    if (_distance < _shortestDistance)
                    {
                        _result = _item.tr.position;
                        _shortestDistance = _distance;
                    }
                }
            }
            return _result;
        }
    }

    public Vector3 getBoostPad(Vector3 racerPosition)
    {
        _shortestDistance = float.MaxValue;
        _result = Vector3.zero;
        for (int i = 0; i < boostpadInSight.Count; i++)
        {
            _distance = (boostpadInSight[i].tr.position - racerPosition).sqrMagnitude;
            if (_distance < _shortestDistance)
            {
                _result = boostpadInSight[i].tr.position;
                _shortestDistance = _distance;
            }
        }
        return _result;
    }

    /// <summary>
    /// True only when more than one racer is in the list.
    /// </summary>
    public bool isRacerInSight()
    {
        return racerInSight.Count > 1;

    }

    public List<Racer> getRacersInSight ()
    {
        return racerInSight;
    }

    /// <summary>
    /// Vector3.zero marks that no racer has been found yet. The first invincible racer is always
    /// taken; later ones replace it only when closer.
    /// </summary>
    public Vector3 getClosestInvincibleRacer (Vector3 racerPosition) 
    {
        _hitRacerPosition = Vector3.zero;
        _distanceToClosestHitRacer = 0;
        for (int i = 0; i < racerInSight.Count; i++)
        {
            _racerToCheck = racerInSight[i];
            if (_racerToCheck.IsInvincible)
            {    
                if (_hitRacerPosition == Vector3.zero || ((_racerToCheck.Tr.position - racerPosition).sqrMagnitude) < _distanceToClosestHitRacer)
                {
                    _hitRacerPosition = _racerToCheck.Tr.position;
                    _distanceToClosestHitRacer = (_hitRacerPosition - racerPosition).sqrMagnitude;
                }
            }

        }

        return _hitRacerPosition;
    }

    public Vector3 getBoostPad()
    {
        _result = closestBoostpad;
        closestBoostpad = Vector3.zero;

        return _result;
    }

    public Vector3 getEnemyItem()
    {
        _result = closestItem;
        closestItem = Vector3.zero;

        return _result;
    }

    /// <summary>
    /// Removes destroyed traps and traps whose position lies outside this object's collider bounds,
    /// then returns the nearest remaining one. The loop runs backwards so removals are safe.
    /// </summary>
    public Vector3 getEnemyTrap(Vector3 racerPosition)
    {
        _shortestDistance = float.MaxValue;
        _result = Vector3.zero;
        _trap = null;
        _iMax = trapsInSight.Count;
        for (int i = _iMax - 1; i >= 0; i--)
        {
            _trap = trapsInSight[i];
            if (_trap == null || !this.GetComponent<Collider>().bounds.Contains(_trap.transform.position))
            {
                trapsInSight.Remove(_trap);
                continue;
            }
            _distance = (_trap.transform.position - racerPosition).sqrMagnitude;
            if (_distance < _shortestDistance)
            {
                _result = _trap.transform.position;
                _shortestDistance = _distance;
            }
        }
        return _result;
    }
    /// <summary>
    /// checks if there are any objects in the sensor ranged which are (potentially) hazardous, e.g. weapons, bombs, ...
    /// </summary>
    /// <returns>yes/no </returns>
    public bool areDangerousObjectsClose(Vector3 racerPosition, float minDistance, float maxDistance)
    {
        // All comparisons use squared distances: an object 3 units away gives 9, so with
        // minDistance 1 and maxDistance 16 the result is true.
        _shortestDistance = float.MaxValue;
        for( int i = dangerousObjectsInSight.Count - 1; i >= 0; i--) 
        {
            // Destroyed Unity objects compare equal to null, so these entries are dropped here.
            if (dangerousObjectsInSight[i] == null)
            {
                dangerousObjectsInSight.Remove(dangerousObjectsInSight[i]);
                continue;
            }
            _distance = (dangerousObjectsInSight[i].transform.position - racerPosition).sqrMagnitude;
            //greater minDistance to ignore own objects
            if (_distance < _shortestDistance && _distance > minDistance)
            {
                _shortestDistance = _distance;
            }
        }
        return _shortestDistance < maxDistance;
    }

}
