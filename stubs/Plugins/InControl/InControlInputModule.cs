// Stand-in for the InControl input library: the event system input module driven by player actions.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace InControl
{
    /// <summary>
    /// Each frame: a newly pressed direction of MoveAction selects the selected object's neighbour
    /// that way, then a SubmitAction press sends submit and a CancelAction press sends cancel to the
    /// selected object. Unset actions do nothing.
    /// </summary>
    public class InControlInputModule : BaseInputModule
    {
        public PlayerAction SubmitAction { get; set; }
        public PlayerAction CancelAction { get; set; }
        public PlayerTwoAxisAction MoveAction { get; set; }

        public override void Process()
        {
            GameObject selected = eventSystem.currentSelectedGameObject;
            if (selected == null)
            {
                return;
            }
            Selectable selectable = selected.GetComponent<Selectable>();
            if (MoveAction != null && selectable != null)
            {
                Selectable next = MoveAction.Up.WasPressed ? selectable.FindSelectableOnUp()
                    : MoveAction.Down.WasPressed ? selectable.FindSelectableOnDown()
                    : MoveAction.Left.WasPressed ? selectable.FindSelectableOnLeft()
                    : MoveAction.Right.WasPressed ? selectable.FindSelectableOnRight() : null;
                if (next != null)
                {
                    eventSystem.SetSelectedGameObject(next.gameObject, GetBaseEventData());
                    selected = next.gameObject;
                }
            }
            if (SubmitAction != null && SubmitAction.WasPressed)
            {
                ExecuteEvents.Execute(selected, GetBaseEventData(), ExecuteEvents.submitHandler);
            }
            if (CancelAction != null && CancelAction.WasPressed)
            {
                ExecuteEvents.Execute(selected, GetBaseEventData(), ExecuteEvents.cancelHandler);
            }
        }
    }
}
