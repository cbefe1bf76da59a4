/*
 * Builds a dropdown list at runtime. Each string becomes an instantiated prefab row, stacked under
 * a child named "DropBG" whose height grows to fit the rows. Picking a value rewrites the caption
 * under the child "Dropdown", stores the active ID and raises valueChangeEvent. Init runs once,
 * from Awake or from the first AddElement, and seeds rows from the serialized elements. Clear
 * destroys the rows and resets state so Init can run again. MainButtonClick shows or hides the
 * list, and Activate can block that toggle.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class DropdownMenu : MonoBehaviour {
	/// <summary>
	/// Background of the list; AddElement sets its sizeDelta.y to the total height of all rows.
	/// </summary>
	private RectTransform bgTr;
	private Transform DropBG;
	/// <summary>
	/// Mirrors whether DropBG is active; only MainButtonClick flips it.
	/// </summary>
	private bool dropedDown = false;
	[SerializeField] private GameObject ElementPrefab;
	[SerializeField] private string[] elements;
	/// <summary>
	/// Serves as both the next row's ID and its slot index in the stack.
	/// </summary>
	private int itemCount = 0;
	/// <summary>
	/// Maps each row ID to its label so SetToValue can pass the text along with the ID.
	/// </summary>
	private Dictionary<int, string> IDtoString = new Dictionary<int,string>();
	private int _ActiveID;
	public int ActiveID { get { return _ActiveID; } }

	private List<GameObject> buttons =  new List<GameObject>();

	void Awake() 
	{
		Init();
	}

	private bool initFinished = false;

	public void Init()
	{
		if(initFinished) return;
		DropBG = transform.Find("DropBG");
		bgTr = DropBG.GetComponent<RectTransform>();

		// Set before the loop because every AddElement calls Init again; set after it, the loop
		// would re-enter Init and add the same elements again and again.
		initFinished = true;

		foreach(string elem in elements)
		{
			AddElement(elem);
		}
	}	

	public void Clear()
	{
		// Closes an open list first so dropedDown and DropBG's active state stay in step once the
		// rows are gone.
		if(dropedDown)
		{
			MainButtonClick();
		}

		// Lets the next Init or AddElement rerun setup; because elements is emptied below, that
		// rerun adds no rows.
		initFinished = false;

		itemCount = 0;
		elements = new string[0];
		IDtoString.Clear();
		foreach(GameObject item in buttons)
		{
			Destroy(item);
		}
		buttons.Clear();
		
	}

    public void AddElement(string elementName)
	{
		// Makes sure DropBG and bgTr are found even when AddElement is called before Awake.
		Init();

		GameObject newItem = (GameObject) Instantiate(ElementPrefab, Vector3.down, Quaternion.identity);
		buttons.Add(newItem);
		RectTransform itemTr = newItem.GetComponent<RectTransform>();
		// Passing false keeps the prefab's anchored layout relative to DropBG instead of its world
		// position.
		itemTr.SetParent(DropBG, false);

		Vector2 pos = itemTr.anchoredPosition;
		Vector2 size = bgTr.sizeDelta;

		// Shifts each row down by its height times its index: with 30-high rows, IDs 0, 1, 2 land
		// at the prefab's y, y-30 and y-60.
		pos.y = itemTr.anchoredPosition.y - itemTr.rect.height * itemCount;

		itemTr.anchoredPosition = pos;

		Text label = newItem.transform.GetChild(0).GetComponent<Text>();
		label.text = elementName;

		// Grows the background to cover every row so far; the third row (itemCount 2) at 30 high
		// gives a height of 90.
		size.y = (itemCount + 1) * itemTr.rect.height;
		bgTr.sizeDelta = size;

		// Keys stay unique because itemCount only grows until Clear empties both the map and the
		// counter.
		IDtoString.Add(itemCount, elementName);

		// The first row of a fresh list becomes the selected value, which sets the caption and
		// fires the event once.
		if(itemCount == 0)
		{
			ClickButton(elementName, 0);
		}

		itemCount++;
	}

	public delegate void ValueChanged(string elementName, int elementID);
	public event ValueChanged valueChangeEvent;

	private bool activate = true;
	public void MainButtonClick()
	{
		// While deactivated, calls to open or close the list do nothing.
		if (!activate) {
			return;
		}

		dropedDown = !dropedDown;
		DropBG.gameObject.SetActive(dropedDown);
	}

	public void SetToValue(int ID)
	{
		_ActiveID = ID;
		// The dictionary indexer throws KeyNotFoundException for an ID that was not added since
		// the last Clear.
		ClickButton(IDtoString[ID], ID);
	}

	void Test()
	{
		if(Application.isEditor)
			Debug.Log("Test2");
	}

	private void ClickButton(string name, int ID)
	{
		// Expects a child "Dropdown" whose first child carries the caption Text.
		Transform buttonTr = transform.Find("Dropdown").GetChild(0);
		Text buttonTxt = buttonTr.GetComponent<Text>();

		buttonTxt.text = name;
		// Choosing a value closes the list if it is open.
		if(dropedDown)
		{
			MainButtonClick();
		}

		_ActiveID = ID;

		if(valueChangeEvent != null) {
			valueChangeEvent(name, ID);
		}
	}

	public void Activate(bool enable) {
		activate = enable;
		if (!activate && dropedDown) {
			MainButtonClick();
		}
	}
}
