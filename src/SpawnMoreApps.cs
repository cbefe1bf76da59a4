/*
 * On Start it instantiates the serialized prefab and renames the copy. It then adds a pointer-down
 * entry to the EventTrigger on the copy's "MoreAppsDarkBG" child, so pressing that background
 * calls TouchExit on the serialized controller.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SpawnMoreApps : MonoBehaviour
{
    [SerializeField]
    private MoreAppsViewControllerGUI MAcontrollerGUI;

    [SerializeField]
    private GameObject moreAppsPrefab;

    // Use this for initialization
    void Start()
    {
        GameObject go = GameObject.Instantiate(moreAppsPrefab);
        go.name = "MoreAppsCanvas";

        // If no child by that name exists, FindChild returns null and the GetComponent call
        // throws.
        EventTrigger trigger = go.transform.FindChild("MoreAppsDarkBG").GetComponent<EventTrigger>();
        SubscribeToTriggerEvent(trigger);
    }

    void SubscribeToTriggerEvent(EventTrigger trigger)
    {
        EventTrigger.Entry targetTriggerEntry = new EventTrigger.Entry();
        targetTriggerEntry.callback.AddListener((eventData) => { MAcontrollerGUI.TouchExit(); });
        targetTriggerEntry.eventID = EventTriggerType.PointerDown;
        trigger.triggers.Add(targetTriggerEntry);
    }
}
