/*
 * When an AI racer's collider enters this trigger, sets its drift direction to driftDirection, or
 * to 0 when startDrift is false to stop drifting. With onlyWhenTakingShortcut set, this happens
 * only while the controller is driving a shortcut.
 */
using UnityEngine;

public class AiDriftTrigger : MonoBehaviour 
{
    public bool onlyWhenTakingShortcut = false;
    public bool startDrift = true;
    public int driftDirection = -1;
    private void OnTriggerEnter(Collider collider) 
    {
       
        RacerControllerAIBase controller = collider.GetComponent<RacerControllerAIBase>();
        if (controller == null) 
        {
            return;

        }
        if (!onlyWhenTakingShortcut || (onlyWhenTakingShortcut && controller.IsDrivingShortcut))
        {
            if (startDrift)
            {
                controller.setDriftDirection(driftDirection);
            }
            else
            {
                controller.setDriftDirection(0);
            }
        }



    }
}
