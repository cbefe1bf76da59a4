/*
 * Lays out objects in rows by reparenting each one under an entry of formatLines, with
 * objectsPerLine objects per row in insertion order.
 */
using System.Collections.Generic;
using UnityEngine;

public class WK_Grid : MonoBehaviour {
    [SerializeField]
    private Transform[] formatLines;

    [SerializeField]
    private int objectsPerLine;

    private List<GameObject> allObjects = new List<GameObject>();

    public void AddObject(GameObject obj) {
        allObjects.Add(obj);
        SetObjectsLine(obj, allObjects.Count - 1);
    }

    public void RemoveObject(GameObject obj) {
        for (int i = 0 ; i < allObjects.Count ; i++) {
            if (allObjects[i] == obj) {
                for (int j = i + 1 ; j < allObjects.Count ; j++) {
                    SetObjectsLine(allObjects[j], j - 1);
                }
                allObjects.Remove(obj);
                break;
            }
        }
    }

    private void SetObjectsLine(GameObject obj, int objID) {
        // Integer division picks the row, and passing false keeps the object's local transform
        // values rather than its world position.
        obj.transform.SetParent(formatLines[objID / objectsPerLine], false);
    }
}
