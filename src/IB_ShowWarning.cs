/*
 * Adds a HUD warning for this item, linked to its owner's racer, while the item is active, and
 * removes it on deactivation.
 */
using UnityEngine;

public class IB_ShowWarning : ItemBehaviour
{

	protected override void objectActivated()
	{
		IngameHUDHandler.AddWarningItemForAll(transform, itemBase.owner.Racer);
		base.objectActivated();
	}

	protected override void objectDeactivated()
	{
        IngameHUDHandler.RemoveWarningItemForAll(transform);
		base.objectDeactivated();
	}
}
