/*
 * Declares a menu action set field and an input module field alongside an empty per-frame Update.
 */
using UnityEngine;
using InControl;

public class Menu_MapControllerToPlayers : MonoBehaviour {

    TR_Menu_PlayerActionSet actions;

    WK_InControlInputModule inputModule;




    private void Update() {

    }
}
