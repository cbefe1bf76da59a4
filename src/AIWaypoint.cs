using UnityEngine;
using System.Collections.Generic;

// Yikes. Best effort initial commenting went into this file, can't promise continuity throughout the rest of the project
[ExecuteInEditMode]
public class AIWaypoint : MonoBehaviour
{
    #region FollowPoint class
    [System.Serializable]
    public class FollowPoint //Followpoint, these are the points that the ai vehicles knows to go to, with some extra fields
    {
        public float minAISkill; // Min difficulty skill to "see" this Waypoint
        public float minAISkillToUseShortcut; // min difficulty to use shortcut logic, mostly about aiVehicle jumping over its target or not
        public AIWaypoint point; // Eh, WHat!? Just the point in the world
        public bool shortcut; // Yes or No.. Is this a waypoint for a shortcut?
        public AIWaypoint.Difficulty shortcutDifficulty; // Difficulty for the shortcut
        public float distance; // distance to next waypoint
        public float sqrdDistance; // Squared distance to next waypoint, used to avoid more expensive magnitude calls.
        public bool show = true; // Indicator for the editor, do the followpoints chosen in the editor get highlighted or not
        public float maxAISkill = 1; // Max difficulty for this point to be "seen"
        /// <summary>
        /// Relative odds among the candidates that pass the filters. A weight of 0 is never picked
        /// by the weighted draw, but it can still be returned as the only candidate or by the
        /// uniform fallback.
        /// </summary>
        public float selectionWeight = 1; // randomize different routes which the ai should take, taking this into consideration
    }
    #endregion

    #region Public Enums
    public enum Difficulty
    {
        easy,
        medium,
        hard,
    }
    public enum DriftDir
    {
        left = -1,
        right = 1,
    }
    public enum shortcutType
    {
        baseTrack,
        shortcutStart,
        shortcutEnd,
    }
    #endregion Public Enums

    #region Publics and Serializables

    public int settleLevel = 0;  // Yo wtf dude
    public float pathFinding_distance = 0;
    public AIWaypoint pathFinding_from;
    public bool allreadyTracked = false;

    [SerializeField]
    public float distanceToStart = 0; // Distance to Start WP
    [SerializeField]
    public float distanceToStartAlpha = 0; // Defines which Waypoint is "ahead" of which point, depending on track position. I think


    [SerializeField]
    private Transform _tr;  // Yes, Transform!

    private Vector3 _pos; // Me too!! Pos!!

    [SerializeField] // Start a Drift on this Point?
    public bool startDrifting; 
    [SerializeField] // Whats the min Speed for the Skid to appear, mostly cosmetic
    public RaceSpeed startDriftingMinSpeed;

    [SerializeField] // Drift start left or right?
    public AIWaypoint.DriftDir driftDirEnum;
    [SerializeField] // Boost for AIs?
    public bool startBoostIfAble;

    /// <summary>
    /// Gives -1 for left and 1 for right, so it can be used as a sign.
    /// </summary>
    public int driftDirection // casts driftdir enum to int value
    {
        get
        {
            return (int)driftDirEnum;
        }
    }
    [SerializeField] // Wtf, surreal tests
    public float imprecisionLeft;
    [SerializeField] // whaaaat
    public float imprecisionRight;

    [SerializeField] // Respawn Position, can be changed in the editor, which is why i did this.
    public AIWaypoint otherRespawnTarget;

    [SerializeField] //All Follow Points stored
    private List<FollowPoint> followPoints = new List<FollowPoint>();

    public int FollowPointCount
    {
        get
        {
            return followPoints.Count;
        }
    }


    /// <summary>
    /// Unity does not serialize Dictionary fields, so this map is empty after loading or a script
    /// reload. Methods that read it call RebuildDictionary first, which fills it again from
    /// followPoints.
    /// </summary>
    [SerializeField] //dictionary that stores follow points, why not?
    private Dictionary<AIWaypoint, FollowPoint> pointToFollowpoint = new Dictionary<AIWaypoint, FollowPoint>();

    [SerializeField] //stores previous points that lead to, bc, yeah, sure
    private List<AIWaypoint> previousPoints = new List<AIWaypoint>();

    #endregion //Publics

    //for easier access i store the start and end waypoints in the waypointmanager.
    // would prefer to not use Instance in here, as this is a very generic script
    #region simple Accessor
    [SerializeField]
    public UnityEngine.Transform tr
    {
        get
        {
            // Caches transform on first use.
            if (_tr == null)
            {
                _tr = transform;
            }

            return _tr;
        }
    }
    public Vector3 pos
    {
        get
        {
            return _pos;
        }
    }

    /// <summary>
    /// Static, so it reads and writes manager state shared by every waypoint.
    /// </summary>
    public static AIWaypoint startPoint
    {
        get
        {
            return AIWaypointManager.StartPoint;
        }
        set
        {
            AIWaypointManager.StartPoint = value;
        }
    }

    public static AIWaypoint endPoint
    {
        get
        {
            return AIWaypointManager.EndPoint;
        }
        set
        {
            AIWaypointManager.EndPoint = value;
        }
    }
    #endregion //simpleAccessor, ok thats not really true, but eh

    #region NavigationManagement
    void Awake()
    {
        // The collider is removed only in play mode and is kept while editing.
        if (Application.isPlaying) // Delete unnecessary components
        {
            DestroyImmediate(GetComponent<Collider>());
        }

        // Meshes are removed in builds, and in editor play mode unless KeepMeshesInEditor is set.
        if (!Application.isEditor || (!AIWaypointManager.KeepMeshesInEditor && Application.isPlaying))
        {
            Destroy(GetComponent<MeshRenderer>());
            Destroy(GetComponent<MeshFilter>());
        }

        // pos is cached here once, so moving the waypoint later does not update it. CalcDistances
        // reads the live transform instead.
        _pos = tr.position;
        CalcDistances();
    }

    public void CalcDistances()
    {
        foreach (FollowPoint fp in followPoints)
        {
            // Distance from this waypoint to the target. Points 3 apart on x and 4 apart on z give
            // 5, and sqrdDistance 25.
            fp.distance = (tr.position - fp.point.tr.position).magnitude;
            fp.sqrdDistance = fp.distance * fp.distance;
        }
    }


    //The ai vehicle will call this and return which waypoint it should seek, depending on its difficulty level!
    public FollowPoint GetNextWaypoint(float _aiDifficulty)
    {
        //Either there are no waipoints, 1 waypoint, or multiple waypoints
        if (followPoints.Count == 0) //no waypoints..
        {
            Debug.LogWarning("You reached the end of the line, no Followpoints to " + name + "!"); //prevents errors, notifies designers
            return null;
        }
        // A single follow point is returned without any skill or shortcut check.
        if (followPoints.Count == 1) //single waypoint, return that .. yes,sir?
        {
            return followPoints[0];
        }
 
        //if there are multiple waypoints ...
        List<FollowPoint> choices = new List<FollowPoint>(); //make a list of viable candidates
        float totalWeight = 0;


        // run through all points, filter them, yeah
        foreach (FollowPoint point in followPoints)
        {
            // The skill window is inclusive at both ends. With the defaults 0 and 1, every skill
            // in that range passes.
            if (_aiDifficulty < point.minAISkill || _aiDifficulty > point.maxAISkill)
            {
                continue;
            }

            if (point.shortcut)
            {
                // Shortcut thresholds are strict: a skill of exactly 0.5 can take easy shortcuts
                // but not medium ones.
                switch (point.shortcutDifficulty)
                {
                    case AIWaypoint.Difficulty.easy:
                        if (_aiDifficulty > 0.2f)
                        {
                            choices.Add(point);
                            totalWeight += point.selectionWeight;
                        }
                        break;
                    case AIWaypoint.Difficulty.medium:
                        if (_aiDifficulty > 0.5f)
                        {
                            choices.Add(point);
                            totalWeight += point.selectionWeight;
                        }
                        break;
                    case AIWaypoint.Difficulty.hard:
                        if (_aiDifficulty > 0.8f)
                        {
                            choices.Add(point);
                            totalWeight += point.selectionWeight;
                        }
                        break;
                }
            }
            else
            {
                choices.Add(point);
                totalWeight += point.selectionWeight;
            }
        }

        //depending on the candidate count i return for sure, or do some random magic..yey
        if (choices.Count == 1)
        {
            return choices[0];
        }
        // Nothing passed the filters, so one follow point is picked uniformly from all of them,
        // ignoring skill limits and weights. The int overload of Random.Range excludes the max, so
        // the index stays in range.
        if (choices.Count == 0) //if that doesnt work just take random one, no matter what!
        {
            int r1 = UnityEngine.Random.Range(0, followPoints.Count);
           return followPoints[r1];
        }
        else
        {
            /* simple randomization:
             * rand between 0 and total weight
             * if the randomized number is smaller than the first point, return this
             */
            float randomizedNumber = UnityEngine.Random.Range(0, totalWeight);

            for (int i = 0; i < choices.Count; i++)
            {
                if (randomizedNumber < choices[i].selectionWeight)
                {
                    return choices[i];
                }
                else
                {
                    randomizedNumber -= choices[i].selectionWeight;
                }
            }

        }

        Debug.LogError("Somehow, no point was found. Thats weird.");
        return null;
    }
    #endregion //NavigationManagemnet

    // draws white/blue helper lines
    void OnDrawGizmos()
    {
        Gizmos.color = Color.white;
        foreach (FollowPoint fp in followPoints)
        {
            if (fp.shortcut)
            {
                Gizmos.color = new Color(0, 50, 255);
            }
            else
            {
                Gizmos.color = Color.white;
            }

            if (fp.point == null || fp.point.tr == null)
            {
                // Cleanup changes followPoints, so the loop has to stop here, because continuing
                // the foreach would throw. The lines get drawn on the next gizmo pass.
                Cleanup();
                return;
            }

            Gizmos.DrawLine(tr.position, fp.point.tr.position);

        }

        Gizmos.color = Color.blue;
        // Blue marks the right-hand offset and red the left, each drawn as a sphere of 0.2 times
        // the x scale.
        if (imprecisionRight > 0)
        {
            Gizmos.DrawSphere(tr.position + (tr.right * imprecisionRight), tr.localScale.x * .2f);
            Gizmos.DrawLine(tr.position, tr.position + (tr.right * imprecisionRight));

        }

        Gizmos.color = Color.red;
        if (imprecisionLeft > 0)
        {
            Gizmos.DrawSphere(tr.position - (tr.right * imprecisionLeft), tr.localScale.x * .2f);
            Gizmos.DrawLine(tr.position, tr.position - (tr.right * imprecisionLeft));
        }
    }

    #region Editor
    void OnEnable()
    {
        // Repairs links when the waypoint is enabled, then shows it in the hierarchy only while
        // the manager is in editing mode.
        Cleanup();
        HideInHirarchy(!AIWaypointManager.IsEditing);
    }

    public bool CheckIfTwoObjectsAreConnected(AIWaypoint p1, out AIWaypoint p1out, AIWaypoint p2, out AIWaypoint p2out)
    {
        Cleanup();

        // True if p1 links to p2 or p2 links to p1. The outputs are ordered so p1out is the one
        // that lists p2out, and they are swapped whenever p1 does not list p2, even when nothing
        // is connected.
        bool connected = p2.previousPoints.Contains(p1) || p2.pointToFollowpoint.ContainsKey(p1);

        if (!p1.HasFollowPoint(p2))
        {
            p1out = p2;
            p2out = p1;
        }
        else
        {
            p1out = p1;
            p2out = p2;
        }

        return connected;
    }

    public void BreakConnection(AIWaypoint other)
    {
        // If other leads into this one, the link belongs to other's follow list, so other removes
        // it. Otherwise this must list other as a follow point, since the dictionary indexer in
        // RemoveFollowPoint throws on a missing key.
        if (previousPoints.Contains(other))
        {
            other.BreakConnection(this);
        }
        else
        {
            RemoveFollowPoint(other);
        }
    }

    public bool HasFollowPoint(AIWaypoint other)
    {
        RebuildDictionary();
        return pointToFollowpoint.ContainsKey(other);
    }

    public float GetFollowPointDistance(AIWaypoint other)
    {
        // Returns 0 for a point that is not a follow point.
        if (pointToFollowpoint.ContainsKey(other))
            return pointToFollowpoint[other].distance;
        else
            return 0;
    }

    bool IsNewFollowpointLegal(AIWaypoint point) //nice check stuffachjoetu
    {
        // Refuses a target that already leads into this one, which would make the two points
        // follow each other.
        if (previousPoints.Contains(point)) //yeah, checking the "to be added" point is not a previous point ros mt bt nt pape pas
        {
            if(Application.isEditor)
            {
                Debug.LogError("The new Point is allready the previous point to this one! No two-Point-Loops allowed!");
            }
            return false;
        }

        RebuildDictionary();
        if (pointToFollowpoint.ContainsKey(point)) //check if allready in dictionary
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Add a new Point as Follower
    /// </summary>
    /// <param name="point"></param>
    public void AddNewFollowpoint(AIWaypoint point)
    {
        // Self-links are rejected.
        if (point == this)
            return;

        FollowPoint followPoint = new FollowPoint();
        followPoint.point = point;
        AddNewFollowpoint(followPoint);
    }

    /// <summary>
    /// Add a new Point as Follower
    /// </summary>
    /// <param name="point"></param>
    public void AddNewFollowpoint(FollowPoint followPoint)
    {
        if (followPoint.point == this) //preventing errors...why the fk did i do this?
            return;

        if (!IsNewFollowpointLegal(followPoint.point)) // check if followPoint already contains the new Point
        {
            return;
        }

        // The target registers this as its previous point before the lists change.
        // AddPreviousPoint also turns the target.
        followPoint.point.AddPreviousPoint(this);   // Set ourselves as previous Node to the target

        followPoints.Add(followPoint);              // Add FollowPoint
        pointToFollowpoint.Add(followPoint.point, followPoint); // Add to dictionary

        UpdateColor();
        AdjustRotation();
    }

    /// <summary>
    /// Removes Follow Point based on other waypoint, i think
    /// </summary>
    /// <param name="point"></param>
    public void RemoveFollowPoint(AIWaypoint point)
    {
        RebuildDictionary();
        // Throws KeyNotFoundException if point is not a follow point of this waypoint.
        RemoveFollowPoint(pointToFollowpoint[point]);

        AdjustRotation();
    }

    public void RemoveFollowPoint(FollowPoint followPoint)
    {
        if (followPoint.point != null)
        {
            followPoint.point.RemovePreviousPoint(this);
        }

        if (followPoints.Contains(followPoint))
        {
            followPoints.Remove(followPoint);
        }

        if (pointToFollowpoint.ContainsKey(followPoint.point))
        {
            pointToFollowpoint.Remove(followPoint.point);
        }

        UpdateColor();
        AdjustRotation();
    }


    public void AddPreviousPoint(AIWaypoint point)
    {
        if (point == this)
            return;

        if (previousPoints.Contains(point))
        {
            return;
        }

        previousPoints.Add(point);

        UpdateColor();
        AdjustRotation();
    }
    public void RemovePreviousPoint(AIWaypoint point)
    {
        previousPoints.Remove(point);
        UpdateColor();
        AdjustRotation();

    }

    /// <summary>
    /// Replaces the the follow point to the first of the list replacing the old at the old one's position, points to and referenced by and all that, but not as complicated when its me who has to edit all of that crap!
    /// </summary>
    public void ChangeFollowPointPointer(AIWaypoint oldPointer, AIWaypoint newPointer)
    {
        if (pointToFollowpoint.Count == 0)
        {
            RebuildDictionary();
        }

        if (pointToFollowpoint.ContainsKey(newPointer)) //return if other point is already there
        {
            return;
        }

        if (!pointToFollowpoint.ContainsKey(oldPointer)) // or if the original one is not there
        {
            return;
        }

        if (newPointer == this) // merged into ourselves, so the link just goes away
        {
            RemoveFollowPoint(oldPointer);
            return;
        }

        // The FollowPoint object is kept and only retargeted, so its settings and its place in
        // followPoints stay. Its distance and sqrdDistance still hold the old target's values
        // until CalcDistances runs.
        FollowPoint fp = pointToFollowpoint[oldPointer]; //copy the old point shizzle to new shizzle point


        pointToFollowpoint.Remove(oldPointer);  //clean up dict
        fp.point.RemovePreviousPoint(this);     // remove old point from our list

        fp.point = newPointer;              // set new point

        newPointer.AddPreviousPoint(this);  //add our self to the new point neighbours cool beans?
        pointToFollowpoint.Add(newPointer, fp);    //add to dictionary


        UpdateColor();
    }

    /// <summary>
    /// This is used in my editor
    /// </summary>
    /// <param name="otherPoint"></param>
    /// <returns></returns>
    public AIWaypoint MergePointIntoOtherPoint(AIWaypoint otherPoint)
    {
        Cleanup();

        // The same FollowPoint objects move to otherPoint, so skill limits, weights and shortcut
        // flags carry over. AddNewFollowpoint drops any that would duplicate an existing link,
        // point at otherPoint itself or form a two-point loop.
        foreach (FollowPoint fp in followPoints)
        {
            fp.point.RemovePreviousPoint(this);
            otherPoint.AddNewFollowpoint(fp);
        }

        List<AIWaypoint> _previousPoints = new List<AIWaypoint>(previousPoints);

        // This iterates a copy because ChangeFollowPointPointer calls RemovePreviousPoint(this),
        // which shrinks previousPoints during the loop.
        foreach (AIWaypoint pp in _previousPoints)
        {
            pp.ChangeFollowPointPointer(this, otherPoint);
        }


        return otherPoint;

    }

    /// <summary>
    /// With several previous points, the first in the list wins.
    /// </summary>
    public AIWaypoint GetPreviousPoint()
    {
        if (previousPoints.Count == 0)
        {
            return null;
        }

        if (previousPoints.Count > 1 && Application.isEditor)
        {
            Debug.LogWarning("more than one previous Point detected for merge, taking first in List!");
        }

        return previousPoints[0];
    }

    /// <summary>
    /// Returns the live list, not a copy, so changes made by the caller edit this waypoint's links.
    /// GetAllFollowPoints does the same.
    /// </summary>
    public List<AIWaypoint> GetAllPreviousPoints()
    {
        return previousPoints;
    }

    public AIWaypoint[] GetAllConnectedPoints()
    {
        Cleanup();

        // Follow targets come first, then previous points.
        AIWaypoint[] points = new AIWaypoint[followPoints.Count + previousPoints.Count];

        for (int i = 0; i < points.Length; i++)
        {
            if (i < followPoints.Count)
            {
                points[i] = followPoints[i].point;
            }
            else
            {
                points[i] = previousPoints[i - followPoints.Count];
            }
        }

        return points;
    }

    public List<AIWaypoint.FollowPoint> GetAllFollowPoints()
    {
        return followPoints;
    }
    public Vector3[] GetAllFollowPositions()
    {
        Vector3[] points = new Vector3[followPoints.Count];

        for (int i = 0; i < points.Length; i++)
        {
            points[i] = followPoints[i].point.tr.position;
        }

        return points;
    }

    /// <summary>
    /// This only unlinks the waypoint in both directions. The GameObject itself is left in place.
    /// </summary>
    public void Delete()
    {
        Debug.Log("Deleting");
        foreach (FollowPoint fp in followPoints)
        {
            if (fp.point == null)
                continue;
            fp.point.RemovePreviousPoint(this);
            fp.point.Cleanup();
        }

        List<AIWaypoint> _previousPoints = new List<AIWaypoint>(previousPoints);

        // The copy is needed because pp.RemoveFollowPoint(this) ends in this.RemovePreviousPoint,
        // which edits previousPoints while the loop runs.
        foreach (AIWaypoint pp in _previousPoints)
        {
            if (pp == null)
                continue;
            pp.RemoveFollowPoint(this);
            pp.Cleanup();
        }
    }

    /// <summary>
    /// followPoints must not list the same target twice, or Dictionary.Add throws.
    /// </summary>
    public void RebuildDictionary()
    {
        pointToFollowpoint.Clear();

        foreach (FollowPoint fp in followPoints)
        {
            pointToFollowpoint.Add(fp.point, fp);
        }
    }

    public void Cleanup()
    {

        // Removals are collected first and applied after the loop, since RemoveFollowPoint edits
        // followPoints and removing during a foreach throws.
        List<FollowPoint> removeList = new List<FollowPoint>();
        foreach (FollowPoint fp in followPoints)
        {
            if (fp.point == null || fp.point.tr == null)
            {
                removeList.Add(fp);
                continue;
            }

            // Re-asserts the back-link on each target. AddPreviousPoint ignores duplicates, so
            // links that are already consistent stay as they are.
            fp.point.AddPreviousPoint(this);
        }

        foreach (FollowPoint fp in removeList)
        {
            RemoveFollowPoint(fp);
        }


        List<AIWaypoint> removeList2 = new List<AIWaypoint>();
        foreach (AIWaypoint pp in previousPoints)
        {
            if (pp == null || pp.tr == null)
            {
                removeList2.Add(pp);
                continue;
            }

            // Does the same for incoming links: a previous point that lost its follow entry gets
            // it back, and IsNewFollowpointLegal turns away entries already present.
            pp.AddNewFollowpoint(this);
        }

        foreach (AIWaypoint pp in removeList2)
        {
            RemovePreviousPoint(pp);
        }

        RebuildDictionary();

        UpdateColor();
    }

    public void UpdateColor()
    {
    }

    public void ClearPreviousPoints()
    {
        previousPoints.Clear();
    }

    public void HideInHirarchy(bool hide)
    {
        gameObject.hideFlags = hide ? HideFlags.HideInHierarchy : HideFlags.None;
    }

    public void AdjustRotation()
    {
        // Sums flattened unit vectors toward the follow points and away from the previous points.
        // With a previous point at (-10,0,0) and a follow point at (0,0,10) relative to this one,
        // the sum is (0,0,1) + (1,0,0) = (1,0,1), normalized to about (0.71,0,0.71), a 45° yaw.
        // Height is dropped, so only yaw changes.
        Vector3 meanVec = Vector3.zero;
        Vector3 temp = Vector3.zero;
        foreach (FollowPoint fp in followPoints)
        {
            if (fp.point == null)
                continue;
            temp = fp.point.tr.position - tr.position;
            temp.y = 0;
            meanVec += temp.normalized;
        }

        foreach (AIWaypoint pp in previousPoints)
        {
            if (pp == null)
                continue;
            temp = pp.tr.position - tr.position;
            temp.y = 0;
            meanVec -= temp.normalized;
        }

        meanVec.y = 0;
        meanVec.Normalize();

        tr.forward = meanVec;

    }
    #endregion Editor
}
