/*
 * Keeps a graph of AIWaypoint children under one scene object and answers track queries for the
 * AI: nearest waypoints, progress along the track as a 0..1 alpha, and shortest routes. Waypoints
 * can be built from the knots of the last spline of a MegaShape on an object named "Path", chained
 * in knot order and closed into a ring. MapAllAlphas then walks the follow-point graph from
 * AIWaypoint.startPoint and gives each point a distance from the start and an alpha. Static
 * accessors go through one shared instance, and Init fills the cached allWaypoints list once for
 * the nearest-point search and the pathfinding reset. Many queries keep their scratch values in
 * fields, so each call overwrites what the previous one left there.
 */
using UnityEngine;

using System.Collections.Generic;

using System.Linq;
using System.IO;



[ExecuteInEditMode]
public class AIWaypointManager : MonoBehaviour
{


    /// <summary>
    /// World height that AdjustHeights places each waypoint above the road surface its downward ray
    /// hits.
    /// </summary>
    private const float _height = 2f;
    [SerializeField]
    private float _inactiveScale;
    [SerializeField]
    private float _activeScale = 9f;

    /// <summary>
    /// Setting either scale rescales every descendant at once, so the spheres show the new size
    /// without leaving or entering edit mode.
    /// </summary>
    public float inactiveScale
    {
        get { return _inactiveScale; }
        set
        {
            _inactiveScale = value;
            RescaleObjects(transform);
        }
    }

    public float activeScale
    {
        get { return _activeScale; }
        set
        {
            _activeScale = value;
            RescaleObjects(transform);
        }
    }

    /// <summary>
    /// Shared instance used by every static member; set either by the name lookup in instance or by
    /// Init.
    /// </summary>
    private static AIWaypointManager _instance;
    [HideInInspector]
    [SerializeField]
    private bool isEditing;
    [SerializeField]
    private AIWaypoint startPoint;
    [SerializeField]
    private AIWaypoint endPoint;
    [SerializeField]
    public bool isLoop = true;
    [SerializeField]
    private bool keepMeshesInEditor;
    /// <summary>
    /// Filled once by Init from the children present at that moment. Waypoints created later are
    /// not added, so the nearest-point search and the pathfinding reset do not see them.
    /// </summary>
    List<AIWaypoint> allWaypoints = new List<AIWaypoint>();
    bool initFinished = false;
    private Vector3 minScale
    {
        get { return new Vector3(inactiveScale, inactiveScale, inactiveScale); }
    }

    private Vector3 maxScale
    {
        get { return new Vector3(activeScale, activeScale, activeScale); }
    }

    public static AIWaypointManager instance
    {
        get
        {
            // The lookup is by object name. If no object named "AIWaypointManager" exists, Find
            // returns null and the GetComponent call throws.
            if (_instance == null)
            {

                _instance = GameObject.Find("AIWaypointManager").GetComponent<AIWaypointManager>();
            }
            return _instance;
        }
    }

    public static bool IsEditing
    {
        get { return instance.isEditing; }
    }
    public static GameObject gO { get { return instance.gameObject; } }

    public static bool IsLoop { get { return instance.isLoop; } }

    /// <summary>
    /// Changing the start or end point recolors every waypoint, so the markers for both ends stay
    /// in step with these fields.
    /// </summary>
    public static AIWaypoint StartPoint
    {
        get { return instance.startPoint; }
        set
        {
            instance.startPoint = value;
            instance.UpdateAllColors();
        }
    }

    public static AIWaypoint EndPoint
    {
        get { return instance.endPoint; }
        set
        {
            instance.endPoint = value;
            instance.UpdateAllColors();
        }
    }


    public static bool KeepMeshesInEditor
    {
        get { return instance.keepMeshesInEditor; }
        set { instance.keepMeshesInEditor = value; }
    }

    void FixedUpdate()
    {
    }

    /// <summary>
    /// Switches to the large editing scale, shows the waypoints in the hierarchy and recolors them.
    /// Turning the object off and on again runs the OnDisable/OnEnable cycle of it and its
    /// children.
    /// </summary>
    public void StartEditing()
    {
        isEditing = true;
        RescaleObjects(transform);
        foreach (var point in GetComponentsInChildren<AIWaypoint>())
        {
            point.HideInHirarchy(false);
        }

        UpdateAllColors();
        gameObject.SetActive(false);
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Reverse of StartEditing: shrinks the waypoints, hides them in the hierarchy and lets each
    /// one adjust its rotation before the same off/on toggle.
    /// </summary>
    public void EndEditing()
    {
        isEditing = false;
        RescaleObjects(transform);
        foreach (var point in GetComponentsInChildren<AIWaypoint>())
        {
            point.HideInHirarchy(true);
            point.AdjustRotation();
        }
        gameObject.SetActive(false);
        gameObject.SetActive(true);
    }

    public void UpdateAllColors()
    {
        foreach (var point in GetComponentsInChildren<AIWaypoint>())
        {
            point.UpdateColor();
        }
    }

    /// <summary>
    /// Depth-first over all descendants. Each child is detached so that localScale equals its world
    /// scale, then reattached, which keeps that world scale; every waypoint ends up the same world
    /// size whatever its parent's scale. Reattaching moves a child to the end of the sibling list.
    /// Counting down from the last index means the children still to be visited keep their indices,
    /// so each child is handled once.
    /// </summary>
    private void RescaleObjects(Transform tr)
    {
        if (tr.childCount == 0)
        {
            return;
        }
        else
        {
            Transform child;
            for (var i = tr.childCount - 1; i >= 0; i--)
            {
                child = tr.GetChild(i);
                child.parent = null;
                child.localScale = isEditing ? maxScale : minScale;
                child.parent = tr;

                RescaleObjects(child);
            }
        }

    }


    #region Public API

    /// <summary>
    /// Makes a sphere primitive, sizes it for the current mode, parents it under the manager and
    /// gives it the material loaded from Resources. The point is not added to allWaypoints.
    /// </summary>
    public static AIWaypoint CreateWaypoint(Vector3 waypointPos)
    {



        var _newPoint = GameObject.CreatePrimitive(PrimitiveType.Sphere);
        _newPoint.transform.position = waypointPos;
        // The scale is set before parenting, and reparenting keeps world scale, so the sphere
        // keeps this size under the manager.
        _newPoint.transform.localScale = instance.isEditing ? instance.maxScale : instance.minScale;
        _newPoint.transform.parent = instance.transform;
        _newPoint.GetComponent<Renderer>().material = (Material)Resources.Load("Editor/AIWaypoint_Standart");
        AIWaypoint _point = _newPoint.AddComponent<AIWaypoint>();





        _newPoint.name = "AIWaypoint";

        return _point;

    }

    /// <summary>
    /// Creates one waypoint per knot of the last spline. Each waypoint links to the next one, and
    /// the last links back to the first: 4 knots give A→B→C→D→A. Returns null after logging if no
    /// "Path" MegaShape is found or the spline has fewer than 3 knots.
    /// </summary>
    public GameObject[] SetupBaseWaypoints()
    {
        GameObject _pathObject = GameObject.Find("Path");
        MegaShape _path = _pathObject != null ? _pathObject.GetComponent<MegaShape>() : null;
        if (_path == null)
        {
            if (Application.isEditor)
            {
                Debug.LogError("No Path found! Maybe it was not named \"Path\"?");
            }
            return null;
        }

        MegaSpline _spline = _path.splines[_path.splines.Count - 1];
        int _length = _spline.knots.Count;
        AIWaypoint _previousPoint = null;
        AIWaypoint _point = null;
        AIWaypoint _firstPoint = null;

        if (_length < 3)
        {
            if (Application.isEditor)
            {
                Debug.LogError("Less than 3 Knots: Not enough knots!");
            }

            return null;
        }

        List<GameObject> returnList = new List<GameObject>();

        for (int i = 0; i < _length; i++)
        {
            if (Application.isEditor)
            {
                Debug.Log("Creating Waypoint for knot " + (i + 1) + " of " + _length);
            }
            Vector3 _currPos = _spline.knots[i].p;
            // Shifts the chain so the point made in the last pass becomes the one that links to
            // the new point.
            _previousPoint = _point;

            _point = CreateWaypoint(_currPos);


            if (_previousPoint != null)
            {
                _previousPoint.AddNewFollowpoint(_point);

            }
            else
            {
                _firstPoint = _point;
            }


            returnList.Add(_point.gameObject);
        }

        // Closes the ring from the last knot's waypoint back to the first, whatever isLoop says.
        _point.AddNewFollowpoint(_firstPoint);

        if (Application.isEditor)
        {
            Debug.Log("Finished creating Waypoints");
        }
        return returnList.ToArray();


    }


    /// <summary>
    /// Every point is cleaned before any point rebuilds its dictionary, so no rebuild runs against
    /// a neighbour that has not been cleaned yet.
    /// </summary>
    public void RepairAllConnections()
    {

        foreach (AIWaypoint point in transform.GetComponentsInChildren<AIWaypoint>())
        {
            point.Cleanup();
        }

        foreach (AIWaypoint point in transform.GetComponentsInChildren<AIWaypoint>())
        {
            point.RebuildDictionary();
        }

    }

    public static AIWaypoint[] GetAllWaypoints()
    {
        return instance.GetComponentsInChildren<AIWaypoint>();
    }
    public static GameObject[] GetAllWaypointObjects()
    {
        return instance.GetComponentsInChildren<AIWaypoint>().Select(p => p.gameObject).ToArray();
    }

    #endregion


    void Awake()
    {
        Init();
    }
    /// <summary>
    /// Runs its body once, guarded by initFinished, and is called again from GetNearestWaypoints in
    /// case it has not run yet. With a looping track the end point becomes the start point;
    /// otherwise AIWaypoint.endPoint must be set, and its alpha is fixed at 1.
    /// </summary>
    private void Init()
    {
        if (initFinished)
        {
            return;
        }
        initFinished = true;
        if (isLoop)
        {
            AIWaypoint.endPoint = AIWaypoint.startPoint;
        }
        else
        {
            AIWaypoint.endPoint.distanceToStartAlpha = 1;
        }

        foreach (var currentPoint in GetComponentsInChildren<AIWaypoint>())
        {
            allWaypoints.Add(currentPoint);
        }
        // The check uses the instance property, which first tries the name lookup, so this object
        // is assigned only when that lookup still yields null.
        if (instance != null)
        {
            return;
        }

        _instance = this;
    }

    public static AIWaypoint GetNearestWaypoint(Vector3 currentPos)
    {
        return instance.GetNearestWaypointIntern(currentPos);
    }
    AIWaypoint _currentNearestPoint = null;
    AIWaypoint _p;
    private float _currentShortestDist = float.MaxValue;
    float _distA;
    float _distB;
    Vector3 _distAV3;
    Vector3 _distBV3;
    Vector3 _distBaseV;
    /// <summary>
    /// Weighted nearest search over allWaypoints. The height difference is multiplied by 5 before
    /// squaring, so a point 3 units above costs 225 and loses to a point 10 units away on the flat,
    /// which costs 100. Returns null when the list is empty.
    /// </summary>
    private AIWaypoint GetNearestWaypointIntern(Vector3 currentPos)
    {
        Vector3 _distVec = Vector3.zero;
        float _dist = 0f;
        float _shortestDist = float.MaxValue;
        _currentNearestPoint = null;
        for (var i = 0; i < allWaypoints.Count; i++)
        {
            _p = allWaypoints[i];
            _distVec = _p.pos - currentPos;
            _distVec.y *= 5;
            _dist = _distVec.sqrMagnitude;
            if (_shortestDist > _dist)
            {
                _shortestDist = _dist;
                _currentNearestPoint = _p;
            }
        }

        return _currentNearestPoint;
    }
    float _angleA;
    float _angleB;
    /// <summary>
    /// Projects the position onto the prev→next segment in the XZ plane. If the angle at prev
    /// exceeds 90° the position lies behind prev and the result is 0; if the angle at next exceeds
    /// 90° it lies past next and the result is 1. Example: prev (0,0,0), next (10,0,0), position
    /// (3,0,4) gives projections 3 and 7, so alpha is 0.3.
    /// </summary>
    public float GetAlphaBetweenAIPoints(Vector3 currentPos, AIWaypoint previousPoint, AIWaypoint nextPoint)
    {
        _distAV3 = currentPos - previousPoint.tr.position;
        _distAV3.y = 0;
        _distBV3 = currentPos - nextPoint.tr.position;
        _distBV3.y = 0;
        _distBaseV = nextPoint.tr.position - previousPoint.tr.position;
        _distBaseV.y = 0;

        _angleA = Vector3.Angle(_distBaseV, _distAV3);
        _angleB = Vector3.Angle(-_distBaseV, _distBV3);

        if (_angleA > 90)
        {
            return 0f;
        }
        else if (_angleB > 90)
        {
            return 1f;
        }


        _distA = Mathf.Cos(Mathf.Deg2Rad * _angleA) * _distAV3.magnitude;
        _distB = Mathf.Cos(Mathf.Deg2Rad * _angleB) * _distBV3.magnitude;



        return _distA / (_distA + _distB);
    }

    public static float GetAlphaOnTrackForPoint(Vector3 currentPos)
    {
        AIWaypoint _prevP;
        AIWaypoint _nextP;
        return instance.GetAlphaOnTrackForPoint(currentPos, out _prevP, out _nextP);
    }


    /// <summary>
    /// Turns the segment alpha into track alpha by interpolating between the two points'
    /// distanceToStartAlpha. A next point that is the start or end counts as 1, so the last segment
    /// wraps. Example: prev at 0.9, next is start, local 0.5 gives 0.9 + 0.5×0.1 = 0.95.
    /// </summary>
    public float GetAlphaOnTrackForPoint(Vector3 currentPos, out AIWaypoint _prevP, out AIWaypoint _nextP)
    {
        instance.GetNearestWaypoints(currentPos, out _prevP, out _nextP);
        var _alpha = instance.GetAlphaBetweenAIPoints(currentPos, _prevP, _nextP);
        _alpha *= ((_nextP == AIWaypoint.startPoint || _nextP == AIWaypoint.endPoint) ? 1 : _nextP.distanceToStartAlpha) - _prevP.distanceToStartAlpha;
        _alpha += _prevP.distanceToStartAlpha;

        return _alpha;
    }

    /// <summary>
    /// Finds the nearest waypoint N, then the follow point or previous point of N that is nearest
    /// by the same weighted distance. If a previous point wins, the segment is (that point, N);
    /// otherwise it is (N, that point). Follow points are checked first, and a previous point
    /// replaces the choice only when strictly closer. If N has no neighbours, the other end is
    /// null.
    /// </summary>
    public void GetNearestWaypoints(Vector3 currentPos, out AIWaypoint previousPoint, out AIWaypoint nextPoint)
    {
        instance.Init();

        _currentNearestPoint = GetNearestWaypoint(currentPos);

        _currentShortestDist = float.MaxValue;

        _currentShortestDist = float.MaxValue;
        _nextPoint = null;
        _followPoints = _currentNearestPoint.GetAllFollowPoints();
        _prevPoint = false;
        for (int i = 0; i < _followPoints.Count; i++)
        {
            _followP = _followPoints[i];
            _distVec = _followP.point.tr.position - currentPos;
            _distVec.y *= 5;
            _dist = _distVec.sqrMagnitude;
            if (_currentShortestDist > _dist)
            {
                _currentShortestDist = _dist;
                _nextPoint = _followP.point;
            }
        }

        _points = _currentNearestPoint.GetAllPreviousPoints();
        for (int i = 0; i < _points.Count; i++)
        {
            _prevP = _points[i];
            _distVec = _prevP.tr.position - currentPos;
            _distVec.y *= 5;
            _dist = _distVec.sqrMagnitude;
            if (_currentShortestDist > _dist)
            {
                _currentShortestDist = _dist;
                _nextPoint = _prevP;
                _prevPoint = true;
            }
        }

        if (_prevPoint)
        {
            previousPoint = _nextPoint;
            nextPoint = _currentNearestPoint;
        }
        else
        {
            previousPoint = _currentNearestPoint;
            nextPoint = _nextPoint;
        }


    }

    AIWaypoint _nextPoint;
    Vector3 _distVec;
    float _dist;
    AIWaypoint _prevP;
    AIWaypoint.FollowPoint _followP;
    List<AIWaypoint> _points;
    List<AIWaypoint.FollowPoint> _followPoints;
    bool _prevPoint;
    public static AIWaypoint[] GetShortestWay(Vector3 from, Vector3 to)
    {
        return instance.GetShortestWayLocal(from, to);
    }
    AIWaypoint _prev;
    AIWaypoint _next;
    AIWaypoint _fromPoint;
    AIWaypoint _toPoint;
    AIWaypoint _evalPoint;
    /// <summary>
    /// Turns both positions into waypoints by taking the forward end of the segment each one lies
    /// on.
    /// </summary>
    public AIWaypoint[] GetShortestWayLocal(Vector3 from, Vector3 to)
    {
        GetNearestWaypoints(from, out _prev, out _next);
        _fromPoint = _next;
        GetNearestWaypoints(to, out _prev, out _next);
        _toPoint = _next;
        return GetShortestWayLocal(_fromPoint, _toPoint);
    }
    public static AIWaypoint GetShortestWayNextPoint(AIWaypoint from, Vector3 to)
    {
        return instance.GetShortestWayLocalNextPoint(from, to);
    }

    /// <summary>
    /// Returns the second waypoint of the shortest route, i.e. the next one to drive to. Returns
    /// null when no route exists or from already is the target.
    /// </summary>
    public AIWaypoint GetShortestWayLocalNextPoint(AIWaypoint from, Vector3 to)
    {
        GetNearestWaypoints(to, out _prev, out _next);
        _toPoint = _next;



        AIWaypoint[] _points = GetShortestWayLocal(from, _toPoint);
        if (_points == null || _points.Length <= 1)
        {
            return null;
        }

        return _points[1];
    }

    public static AIWaypoint[] GetShortestWay(AIWaypoint from, AIWaypoint to)
    {
        return instance.GetShortestWayLocal(from, to);
    }
    AIWaypoint[] _pathBackwards;
    /// <summary>
    /// Dijkstra over directed follow-point edges weighted by FollowPoint.distance. settleLevel is 0
    /// for unseen points, 1 for points on the frontier and 2 for settled points. A direct follow
    /// link is returned at once without searching for a shorter route. Returns null when to cannot
    /// be reached.
    /// </summary>
    public AIWaypoint[] GetShortestWayLocal(AIWaypoint from, AIWaypoint to)
    {
        if (from == to)
        {
            return new AIWaypoint[] { from };
        }
        if (from.HasFollowPoint(to))
        {
            return new AIWaypoint[] { from, to };
        }


        // Resets search state only on points in allWaypoints.
        foreach (AIWaypoint p in allWaypoints)
        {
            p.pathFinding_distance = float.MaxValue;
            p.pathFinding_from = null;
            p.settleLevel = 0;
        }

        _settled = new List<AIWaypoint>();
        _unsettled = new List<AIWaypoint>();
        _unsettled.Add(from);
        from.settleLevel = 1;
        from.pathFinding_distance = 0f;

        AIWaypoint _point;

        while (_unsettled.Count > 0)
        {
            _point = GetNodeWithLowestDistance();

            _unsettled.Remove(_point);
            _settled.Add(_point);
            _point.settleLevel = 2;

            EvaluateNeighbours(_point);
        }
        // Only a reached target has a predecessor. The walk back stops at from, whose
        // pathFinding_from stays null.
        if (to.pathFinding_from != null)
        {
            List<AIWaypoint> _oldPath = new List<AIWaypoint>();
            _point = to;

            while (_point != null)
            {
                _oldPath.Add(_point);
                _point = _point.pathFinding_from;
            }



            // Reverses the collected chain so the array runs from from to to.
            _pathBackwards = new AIWaypoint[_oldPath.Count];
            for (var i = 0; i < _pathBackwards.Length; i++)
            {
                _pathBackwards[_pathBackwards.Length - i - 1] = _oldPath[i];
            }

            return _pathBackwards;
        }

        return null;

    }

    /// <summary>
    /// Linear scan of the frontier; on equal distances the earlier entry is kept.
    /// </summary>
    private AIWaypoint GetNodeWithLowestDistance()
    {
        float _shortestDist = float.MaxValue;
        AIWaypoint _closestPoint = null;

        foreach (AIWaypoint point in _unsettled)
        {
            if (_shortestDist > point.pathFinding_distance)
            {
                _closestPoint = point;
                _shortestDist = point.pathFinding_distance;
            }
        }

        return _closestPoint;
    }

    List<AIWaypoint> _settled;

    List<AIWaypoint> _unsettled;

    /// <summary>
    /// Relaxes each edge to a point that is not yet settled. A point joins the frontier the first
    /// time its distance improves.
    /// </summary>
    private void EvaluateNeighbours(AIWaypoint _evalPoint)
    {

        float edgeWeight = 0f;
        foreach (AIWaypoint.FollowPoint following in _evalPoint.GetAllFollowPoints())
        {
            if (following.point.settleLevel != 2)
            {

                edgeWeight = _evalPoint.pathFinding_distance + following.distance;
                if (edgeWeight < following.point.pathFinding_distance)
                {

                    following.point.pathFinding_distance = edgeWeight;
                    following.point.pathFinding_from = _evalPoint;

                    if (following.point.settleLevel < 1)
                    {
                        _unsettled.Add(following.point);
                        following.point.settleLevel = 1;
                    }
                }
            }

        }
    }

    /// <summary>
    /// Casts from 5 units above each waypoint straight down, up to 100 units, against the road
    /// layer. On a hit the point is placed _height above the road. Without a hit, the raised
    /// position is still written back.
    /// </summary>
    public void AdjustHeights()
    {

        foreach (var currentPoint in GetAllWaypoints())
        {

            Vector3 pos = currentPoint.tr.position;
            pos = pos + (Vector3.up * 5);
            RaycastHit hit;
            if (Physics.Raycast(pos, Vector3.down, out hit, 100, (int)Toolbox.RoadLayer))
            {
                pos = hit.point + (Vector3.up * _height);

            }

            currentPoint.tr.position = pos;

        }


    }

    /// <summary>
    /// -1 means no path has been mapped yet; the first path mapped by MapFollowpointsOfPoint sets
    /// it.
    /// </summary>
    [SerializeField]
    private float pathLength = -1f;
    public static float PathLength { get { return instance.pathLength; } }

    /// <summary>
    /// Repairs links, recomputes follow distances, clears all distance, alpha and tracked flags,
    /// then maps recursively outward from the start point.
    /// </summary>
    public void MapAllAlphas()
    {
        RepairAllConnections();
        pathLength = -1;
        foreach (var currentPoint in GetAllWaypoints())
        {
            currentPoint.CalcDistances();
            currentPoint.allreadyTracked = false;
            currentPoint.distanceToStart = 0;
            currentPoint.distanceToStartAlpha = 0;
        }
        MapFollowpointsOfPoint(AIWaypoint.startPoint);

    }



    List<List<AIWaypoint>> allPaths;
    /// <summary>
    /// Collects every path from point until it reaches the start, the end, a dead end or an already
    /// tracked point, and keeps the one whose waypoints lie closest on average to the spline. The
    /// first call spreads alpha 0..1 over the whole main path. Later branch paths are scaled
    /// between the alphas already set at their two ends. The method then recurses into untracked
    /// follow points along the chosen path.
    /// </summary>
    private void MapFollowpointsOfPoint(AIWaypoint point, AIWaypoint from = null)
    {

        allPaths = new List<List<AIWaypoint>>();

        List<AIWaypoint> _nestedPaths = new List<AIWaypoint>();
        if (from != null)
        {
            _nestedPaths.Add(from);
        }
        MapAllWaypoints(point, _nestedPaths);

        Debug.Log(allPaths.Count);

        if (allPaths.Count == 0)
        {
            return;
        }

        float _currClosestPath = float.MaxValue;
        float _currClosenss = 0;
        List<AIWaypoint> _closestPath = new List<AIWaypoint>();
        foreach (var currentPath in allPaths)
        {
            _currClosenss = CalculateSplineClosenss(currentPath);
            if (_currClosenss < _currClosestPath)
            {
                _currClosestPath = _currClosenss;
                _closestPath = new List<AIWaypoint>(currentPath);
            }
        }
        float _pathLength = 0;
        // For a branch, both end points already carry alphas, and interior points are spread
        // across their difference.
        float _startPathAlpha = _closestPath[0].distanceToStartAlpha;
        float _endPathAlpha = _closestPath[_closestPath.Count - 1].distanceToStartAlpha;
        float _pathAlphaDiff = _endPathAlpha - _startPathAlpha;

        for (var i = 0; i < _closestPath.Count - 1; i++)
        {
            _pathLength += _closestPath[i].GetFollowPointDistance(_closestPath[i + 1]);
            if (_closestPath[i + 1].allreadyTracked)
            {
                continue;
            }
            // Points already tracked keep their distanceToStart; others get the running sum along
            // this path.
            _closestPath[i + 1].distanceToStart = _closestPath[i].GetFollowPointDistance(_closestPath[i + 1]) + _closestPath[i].distanceToStart;
        }

        if (pathLength == -1)
        {
            pathLength = _pathLength;
            _startPathAlpha = 0;
            _endPathAlpha = 1;
            _pathAlphaDiff = 1;
        }

        // Only interior points are assigned; the two ends keep their alphas.
        for (var i = 1; i < _closestPath.Count - 1; i++)
        {
            if (_closestPath[i].allreadyTracked)
            {
                continue;
            }
            // Example: on the main path S→A→B→S with lengths 10, 30 and 60 (total 100), A gets 0.1
            // and B gets 0.1 + 0.3 = 0.4.
            _closestPath[i].distanceToStartAlpha = _closestPath[i - 1].GetFollowPointDistance(_closestPath[i]) / _pathLength;
            _closestPath[i].distanceToStartAlpha *= _pathAlphaDiff;
            _closestPath[i].distanceToStartAlpha += _closestPath[i - 1].distanceToStartAlpha;
            _closestPath[i].allreadyTracked = true;
        }

        // Drops the path's first point, which is the origin of the branch or the start, before
        // following side branches.
        _closestPath.RemoveAt(0);

        foreach (var currentPoint in _closestPath)
        {
            foreach (var followPoint in currentPoint.GetAllFollowPoints())
            {
                if (followPoint.point.allreadyTracked)
                {
                    continue;
                }
                MapFollowpointsOfPoint(followPoint.point, currentPoint);
            }
        }
    }

    /// <summary>
    /// Depth-first enumeration. Each branch gets its own copy of the path, so the number of paths
    /// grows with every fork. The first point never ends a path, so a walk can start at the start
    /// point itself. On a non-looping track, reaching the end point sets its alpha to 1.
    /// </summary>
    private void MapAllWaypoints(AIWaypoint currentPoint, List<AIWaypoint> currentPath)
    {
        currentPath.Add(currentPoint);



        if (currentPath.Count > 1 && (currentPoint == AIWaypoint.startPoint || currentPoint == AIWaypoint.endPoint || currentPoint.FollowPointCount == 0 || currentPoint.allreadyTracked))
        {
            if (!isLoop && currentPoint == AIWaypoint.endPoint)
            {
                currentPoint.distanceToStartAlpha = 1f;
            }
            allPaths.Add(currentPath);
            return;
        }

        List<AIWaypoint.FollowPoint> _followTransforms = currentPoint.GetAllFollowPoints();
        foreach (var currentFollowPoint in _followTransforms)
        {
            MapAllWaypoints(currentFollowPoint.point, new List<AIWaypoint>(currentPath));
        }

    }


    /// <summary>
    /// Average world distance from each waypoint to its nearest point on the "Path" spline; a lower
    /// value means the path follows the spline more closely.
    /// </summary>
    private float CalculateSplineClosenss(List<AIWaypoint> path)
    {

        MegaShape _spline = GameObject.Find("Path").GetComponent<MegaShape>();
        float _return = 0f;
        int kn = 0;
        Vector3 tangent = Vector3.zero;
        float alpha = 0f;
        Vector3 _currPoint = Vector3.zero;
        foreach (var currPoint in path)
        {
            _currPoint = _spline.FindNearestPointWorld(currPoint.tr.position, 1, ref kn, ref tangent, ref alpha);
            _return += (_currPoint - currPoint.tr.position).magnitude;
        }


        return _return / path.Count;
    }
}
