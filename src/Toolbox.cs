/*
 * Static helpers used across the game: cached physics layer masks, racer lookup from colliders, a
 * device-model ranking, ground snapping, color and time formatting, sorting, curve and easing
 * math, splitscreen viewport layout and full-screen GL quads. The string helpers work in pairs.
 * AddToString appends fields joined by ':', and the Read… methods consume them from the front of a
 * string passed by ref, in the same order. Static fields such as the cached masks, hit, the time
 * parts, builder and the material are shared by every caller, so each call overwrites what they
 * hold.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine.UI;
using System;

public static class Toolbox {

	/// <summary>
	/// Separator written by AddToString. CutOffFirstStringElement splits on the same ':' literal,
	/// so the two must stay equal for the readers to parse what the writers produce.
	/// </summary>
	private const string doublePoint = ":";

	#region Getter

	static LayerMask _roadLayer;
	/// <summary>
	/// Built on first access. Because the cache test is against 0, a mask that resolves to 0 is
	/// rebuilt on every read.
	/// </summary>
	public static LayerMask RoadLayer{
		get {
			if (_roadLayer == 0) {
				_roadLayer = GetLayerMask ("road");
			}
			return _roadLayer;
		}
	}

	static LayerMask _blockerLayer;
	public static LayerMask BlockerLayer{
		get {
			if (_blockerLayer == 0) {
				_blockerLayer = GetLayerMask ("road", "environment");
			}
			return _blockerLayer;
		}
	}

	/// <summary>
	/// Shared raycast result written by SnapToFloor; it keeps the last hit between calls.
	/// </summary>
	static RaycastHit hit;

	/// <summary>
	/// Scratch fields for FloatTimeToString. _milisecs keeps its old value on calls without
	/// plusMillis.
	/// </summary>
	static string _minutes;
	static string _seconds;
	static string _milisecs;

	public static string lineBreak = "\n";

	#endregion

	/// <summary>
	/// ORs in one bit per layer index, e.g. layers 8 and 9 give 768.
	/// </summary>
	public static LayerMask GetLayerMask(params string[] layers)
	{
		LayerMask mask = new LayerMask ();
		foreach(string l in layers)
		{
			int layer = LayerMask.NameToLayer(l);
			int bitMask = 1 << layer;
			mask.value |= bitMask;
		}
		return mask;
	}

	/// <summary>
	/// Starts at the collider's own object and climbs parents until it finds a Racer, passes the
	/// root, or reaches a transform on the racer_sight layer; otherwise returns null. The layer
	/// test comes before each climb, so a collider on racer_sight only checks itself.
	/// </summary>
	public static Racer GetRacerFromCollider(Collider col)
	{
		Racer r = col.GetComponent<Racer> ();
		Transform t = col.transform;
		while (r == null && t != null && t.gameObject.layer != LayerMask.NameToLayer("racer_sight")) {
			t = t.parent;
			if (t != null) {
				r = t.GetComponent<Racer> ();
			}
		}
		return r;
	}

	/// <summary>
	/// Returns the device model's index in the table below, so entry order sets the ranking. The
	/// editor reports 999 and non-iPhone platforms 0. An unlisted iOS model gets the table length,
	/// which ranks above every listed entry.
	/// </summary>
	public static int GetIOSDeviceStrength()
	{
		if (Application.isEditor) {
			return 999;
		}
		if (Application.platform != RuntimePlatform.IPhonePlayer) {
			return 0;
		}
		string[] devices = new string[] 					{ "iPod1,1",
															"iPod2,1", 
															"iPhone1,1", 
															"iPhone1,2", 
															"iPod3,1", 
															"iPod4,1", 
															"iPhone2,1", 
															"iPad1,1", 
															"iPhone3,1", 
															"iPhone3,2", 
															"iPhone3,3", 
															"iPhone4,1", 
															"iPad2,1", 
															"iPad2,2", 
															"iPad2,3", 
															"iPad2,4", 
															"iPad3,1", 
															"iPad3,2", 
															"iPad3,3", 
															"iPad2,5", 
															"iPad2,6", 
															"iPad2,7", 
															"iPod7,1",
															"iPhone5,1",
															"iPhone5,2",
															"iPhone5,3",
															"iPhone5,4",
															"iPad 4,4",
															"iPad4,5",
															"iPad 4,6",
															"iPad4,7",
															"iPad4,8",
															"iPad4,9",
															"iPhone6,1",
															"iPhone6,2",
															"iPad3,4",
															"iPad3,5",
															"iPad3,6",
															"iPhone7,1",
															"iPhone7,2",
															"iPad4,1",
															"iPad4,2",
															"iPad4,3",
															"iPad5,1",
															"iPad5,2",
															"iPad5,3",
															"iPad5,4",
															"iPhone8,2",
															"iPhone8,1"};
		
		for (int i = 0; i < devices.Length; i++) {
			if (devices [i] == SystemInfo.deviceModel) {
				return i;
			}
		}

		return devices.Length;
	}

	public static void SnapToFloor(Transform tr, float height){
		// Casts from 1 unit above the transform straight down for 6 units against RoadLayer, so it
		// finds road from 1 above to 5 below. On a miss the position is left as it was.
		if (Physics.Raycast (tr.position + Vector3.up, Vector3.down, out hit, 6f, RoadLayer)) {
			tr.position = hit.point + Vector3.up * height;
		}
	}
	
	public static Color ToColor(int HexVal)
	{
		return ToColor32(HexVal, 0xFF);
	}
	
	public static Color32 ToColor32(int HexVal, byte Alpha)
	{
		// Reads 0xRRGGBB, e.g. 0xFF8000 gives R 255, G 128, B 0; bits above the low 24 are
		// ignored.
		byte R = (byte)((HexVal >> 16) & 0xFF);
		byte G = (byte)((HexVal >> 8) & 0xFF);
		byte B = (byte)((HexVal) & 0xFF);
		return new Color32(R, G, B, Alpha);
		
	}
	
	public static string FloatTimeToString(float time, bool plusMillis = false)
	{
		// -1 stands for no time and yields a dash placeholder in the same shape.
		if (time == -1) {
			return "-:--" + (plusMillis ? ":--" : string.Empty);
		}
		// Example: 125.25 gives minutes 02, seconds 05 and, with plusMillis, hundredths 25, so
		// "02:05:25". Minutes over 99 print with more digits.
		_minutes = Mathf.Floor(time / 60).ToString("00");
		_seconds = Mathf.Floor(time % 60).ToString("00");
		if (plusMillis) {
			_milisecs = ((int) ((time % 1) * 100)).ToString("00");
		}
		return _minutes + ":" + _seconds + (plusMillis ? ":"+_milisecs : string.Empty);
	}

	/// <summary>
	/// Shared buffer cleared at the start of each FloatTimeToStringBuilder call, so its contents
	/// last only until the next call.
	/// </summary>
	static StringBuilder builder = new StringBuilder("00:00:00", 0, 8, 8);

	public static string FloatTimeToStringBuilder(float time, bool plusMillis = false)
	{
		builder.Remove(0, builder.Length);
		int minutes = Mathf.FloorToInt(time / 60);
		int seconds = Mathf.FloorToInt(time % 60);
		builder.AppendFormat("{0:00}:{1:00}", minutes, seconds);
		if (plusMillis) {
			builder.AppendFormat(((int) ((time % 1) * 100)).ToString("00"));
		}
		return builder.ToString();
	}

	public static string AddToString(string orig, string value)
	{
		// An empty orig starts a record with no leading separator, e.g. "" then 1.5 then true
		// builds "1.5" and then "1.5:t".
		if (orig == string.Empty) {
			return value;
		} else {
			return orig + doublePoint + value;
		}
	}

	public static string AddToString(string orig, bool value)
	{
		// Booleans are written as t or f, the only values ReadBoolFromString accepts.
		return AddToString (orig, value ? "t" : "f");
	}

	public static string AddToString(string orig, float value)
	{
		return AddToString (orig, value.ToString());
	}

	/// <summary>
	/// Consumes the first element of message. An empty error string means success, and both
	/// failures return 0.
	/// </summary>
	public static float ReadFloatFromString(ref string message, out string error)
	{
		string value = CutOffFirstStringElement (ref message);
		if (value == string.Empty) {
			error = "Element is empty";
			return 0;
		} else {
			float res;
			if (float.TryParse (value, out res)) {
				error = string.Empty;
				return res;
			} else {
				error = "Element cant be parsed";
				return 0;
			}
		}
	}

	public static int ReadIntFromString(ref string message, out string error)
	{
		// Parses as a float, then truncates toward zero, so "3.9" gives 3 and "-3.9" gives -3.
		return (int) (ReadFloatFromString (ref message, out error));
	}

	public static string ReadElementFromString(ref string message, out string error)
	{
		string res = string.Empty;
		res = CutOffFirstStringElement (ref message);
		if (res == string.Empty) {
			error = "Element is empty";
		} else {
			error = string.Empty;
		}
		return res;
	}

	public static bool ReadBoolFromString(ref string message, out string error)
	{
		string value = CutOffFirstStringElement (ref message);
		error = string.Empty;
		// Only an exact t or f parses. Anything else, an empty element included, reports an error
		// and returns false.
		if (value== "f") {
			return false;
		} else if(value == "t"){
			return true;
		} else {
			error = "Element not a bool";
			return false;
		}
	}

	/// <summary>
	/// Returns the text before the first ':' and strips it and its separator from message. For
	/// example, "1.5:t:x" returns "1.5" and leaves "t:x". The last element leaves message empty.
	/// </summary>
	public static string CutOffFirstStringElement(ref string message)
	{
		if (message== string.Empty) {
			return string.Empty;
		}
		string[] arr = message.Split (':');
		if(arr.Length > 1){
			message = message.Substring(arr[0].Length+1);
		} else {
			message = string.Empty;
		}
		return arr [0];
	}
	
	/// <summary>
	/// Randomized quicksort that returns a new ascending list; a null or single-element list comes
	/// back as it is. The pivot is removed from the list passed in, so the caller's list loses one
	/// element.
	/// </summary>
	public static List<float> SortFloatList(List<float> sort)
	{
		if (sort == null || sort.Count <= 1) { 
			return sort; 
		}
		
		var less = new List<float>(); 
		var greater = new List<float>(); 
		int randIndex = UnityEngine.Random.Range(0, sort.Count); 
		float pivot = sort[randIndex]; 
		sort.RemoveAt(randIndex); 
		foreach (var i in sort) { 
			// Values equal to the pivot go to the left side, so duplicates are kept.
			if (i <= pivot) 
				less.Add(i); 
			else 
				greater.Add(i); 
		} 
		return Concat(SortFloatList(less), SortFloatList(greater), pivot);
	}

	private static List<float> Concat(List<float> less, List<float> greater, float pivot) { 
		var list = new List<float>(less); 
		list.Add(pivot); 
		foreach (var i in greater) { 
			list.Add(i); 
		} 
		return list; 
	}
	
	/// <summary>
	/// Counts unscaled time, so it still ends while Time.timeScale is 0; a delay of 0 or less ends
	/// without yielding.
	/// </summary>
	public static IEnumerator WaitForSecondsUnscaled(float delay)
	{
		var wait = 0.0f;
		while(wait<delay)
		{
			wait += Time.unscaledDeltaTime;
			yield return null;
		}
	}
	
	/// <summary>
	/// Convert an array into a smooth curve.
	/// The curve gets (original length * rounded smoothness) points.
	/// </summary>
	/// <param name="arrayToCurve">Original Array</param>
	/// <param name="smoothness">number of smoothness</param>
	public static Vector3[] MakeSmoothCurve(Vector3[] arrayToCurve, float smoothness){
		List<Vector3> iterableVerticesList;
		List<Vector3> returnList;
		var originalLength = 0;
		var curvedLength = 0;
		// Smoothness below 1 is raised to 1 and then rounded; Mathf.RoundToInt sends halves to the
		// even integer.
		if(smoothness < 1.0f) smoothness = 1.0f;
		
		originalLength = arrayToCurve.Length;
		// The sample count is originalLength times the rounded smoothness. For example, 4 points
		// and smoothness 2.4 give 8 samples at t = 0, 1/7, … 1. An empty array makes the capacity
		// -1, which the List constructor rejects.
		curvedLength = (originalLength*(Mathf.RoundToInt(smoothness)))-1;
		returnList = new List<Vector3>(curvedLength);

		float t = 0.0f;
		for(int pointInTimeOnCurve = 0;pointInTimeOnCurve < curvedLength+1;pointInTimeOnCurve++){
			t = Mathf.InverseLerp(0,curvedLength,pointInTimeOnCurve);
			iterableVerticesList = new List<Vector3> (arrayToCurve);
			// De Casteljau evaluation: each pass blends neighbouring points at t and leaves the
			// Bézier point at index 0. The curve passes only through the first and last input
			// points, and each sample costs about n squared blends.
			for(int j = originalLength - 1; j > 0; j--){
				for(int i = 0; i < j; i++){
					iterableVerticesList[i] = (1-t) * iterableVerticesList[i] + t * iterableVerticesList[i+1];
				}
			}
			returnList.Add(iterableVerticesList[0]);
		}
		return returnList.ToArray();
	}

	public static float SmoothOutT(float t){
		// Quadratic ease in and out, 2t² below 0.5 and 1 - 2(t - 1)² above, which meet at 0.5;
		// e.g. 0.25 gives 0.125 and 0.75 gives 0.875.
		t = Mathf.Clamp01 (t);
		if (t < 0.5f) {
			t *= 2;
			t *= t;
			t /= 2;
		} else {
			t = (t - 1) * 2;
			t *= -t;
			t++;
			t /= 2;
			t += 0.5f;
		}
		return t;
	}
	
	/// <summary>
	/// Returns one player's viewport Rect in 0..1 coordinates and needs RaceManager.instance with
	/// raceSetupVO set.
	/// </summary>
	public static Rect ConfigureSplitscreen(int playerID, int playerCount, bool splitVerticalFor2p = true, float optionalExtraPadding = 0)
	{
		float width = 1;
		float height = 1;
		float x = 0;
		float y = 0;
		float borderwidth = RaceManager.instance.raceSetupVO.isSidewaysSplitscreen? 0 / Screen.width : 0;
		borderwidth += optionalExtraPadding;
		float borderheight = RaceManager.instance.raceSetupVO.isSidewaysSplitscreen? 0 / Screen.height : 0;
		borderheight += optionalExtraPadding;
		if (playerCount == 1) {
			return new Rect(x, y, width, height);
		}
		else if (playerCount == 2)  {
			// Side by side with border b: player 0 gets x 0 and width 0.5 - b, and player 1 starts
			// at x 0.5 + b.
			if(splitVerticalFor2p){
				width = (1/2f)-(borderwidth);
				x = ((1/2f)+(borderwidth))*playerID;
			}else{
				// Stacked: player 0 takes the top half at y 0.5, and with b of 0 player 1 sits at
				// y 0.
				height = 1/2f;
				y = ((1/2f)-((1/2f)+(borderwidth))*playerID);
			}
			return new Rect(x, y, width, height);
		}
		else
		{
			// with 3 players the first one is centered in the top half
			if (playerCount == 3 && playerID == 0) {
				// Player 0 of 3 gets a half-width cell centered at x 0.25 in the top half; players
				// 1 and 2 fall through and share the bottom row.
				width = 1/2f;      
				y = (1/2f)+(borderheight);    
				x = 1/4f;
				return new Rect(x, y, width, height);
			}
			
			height = (1/2f)-(borderheight);
			
			// only take top half of the camera sizes
			if (playerID < playerCount/2) {
				y = ((1/2f)+(borderheight));     
				playerCount = playerCount/2;
			} else {
				// calculate the remaining players for the lower half of the screen
				y = 0;                                 
				playerID = playerID-playerCount/2;     
				playerCount = playerCount-playerCount/2;
			}            
			// Example: with 4 players and no padding, id 3 becomes id 1 of 2 in the bottom row, so
			// x 0.5 and width 0.5. Padding narrows each cell and shifts later cells right.
			width = 1f/playerCount;
			x = width*playerID;
			if(playerID < playerCount){
				width -= borderwidth;
			}
			if (playerID > 0) {
				width -= borderwidth;
				x += borderwidth;
			}
			return new Rect(x, y, width, height);
		}
	}
	
	private static Material m_Material = null;
	
	/// <summary>
	/// Fills the current viewport with one color through GL immediate mode, and aAlpha replaces the
	/// color's alpha. It must run where GL drawing is valid, such as after WaitForEndOfFrame, as
	/// the coroutines below do.
	/// </summary>
	public static void DrawQuad(Color aColor, float aAlpha)
	{
		if( m_Material == null )
		{
			m_Material = CreateMaterial();
		}
		
		aColor.a = aAlpha;
		
		m_Material.SetPass(0);
		
		GL.Begin (GL.QUADS);
		GL.Color(aColor);
		GL.PushMatrix();
		GL.LoadOrtho(); // match range to camera viewport space
		GL.Vertex3(0,0, -1f);
		GL.Vertex3(0,1, -1f);
		GL.Vertex3(1,1, -1f);
		GL.Vertex3(1,0, -1f);
		GL.End();
		GL.PopMatrix();
	}
	
	public static Material CreateMaterial()
	{
		Shader shader = Shader.Find("Unlit Transparent Vertex Colored");
		return new Material(shader);
	}
	
	/// <summary>
	/// The do-while draws at least one frame even for time 0 or less; time is counted in scaled
	/// deltaTime.
	/// </summary>
	public static IEnumerator DrawWhiteQuadForTime(float time){
		float t = 0;
		do {
			yield return new WaitForEndOfFrame();
			DrawQuad(Color.white, 1.0f);
			t+=Time.deltaTime;
		} while(t < time);
	}
	
	/// <summary>
	/// Also draws at least once, so frames of 0 or less still give one frame.
	/// </summary>
	public static IEnumerator DrawWhiteQuadForFrames(int frames = 1){
		int t = 0;
		do {
			yield return new WaitForEndOfFrame();
			DrawQuad(Color.white, 1.0f);
			t++;
		} while(t < frames);
	}
}
