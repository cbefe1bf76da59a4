using UnityEngine;
using UnityEngine.UI;

public class DeleteUnderCondition : MonoBehaviour {
    [SerializeField]
    bool FORCE_DISABLE_PROMOBUTTON;
    [SerializeField]
    bool NO_EXTERNAL_LINKS; // eg "Jetzt mitspielen"
    [SerializeField]
    bool NO_WIFI_MP; // eg No Wifi (don't offer online MP when on the menus)



    void Awake() {
        bool forceDisable = false;

#if UPGRADE_PRODUCTION
        forceDisable |= NO_WIFI_MP && !Application.isEditor;
#endif

        if (forceDisable) {
            Destroy(gameObject);
        }
    }
}
