/*
 * Collects a component of type T from each direct child of a game object, skipping the object
 * itself and deeper descendants.
 */
using UnityEngine;
using System.Collections.Generic;

public static class MonoBehaviourExtensions
{
	/// <summary>
	/// Returns components in children only (without parent)
	/// </summary>
	public static T[] GetComponentsInChildrenOnly<T> (this GameObject component, bool includeInactive = true)where T : class
	{
		List<T> typeList = new List<T> ();
		for (int i = 0; i < component.transform.childCount; i++) {
			Transform child = component.transform.GetChild (i);
			T type = child.GetComponent<T> ();
			if (type != null) {
				if (includeInactive || child.gameObject.activeInHierarchy) {
					typeList.Add (type);
				}
			}
		}

		// Returns null rather than an empty array when no child matched.
		if (typeList.Count == 0) {
			return null;
		}
		
		return typeList.ToArray ();
	}
}
