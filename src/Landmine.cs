/*
 * A mine that arms only after some collider leaves its trigger, so nothing that overlaps it when
 * it appears can set it off. When an armed mine hits a car, it plays an effect and destroys
 * itself.
 */
using UnityEngine;

public class Landmine : MonoBehaviour
{
    bool isActivated;
    public GameObject effect;

    private void OnTriggerEnter(Collider other)
    {
        if (isActivated && ActionHandler.instance.HitCar(other, transform.position))
        {
            // Cleared first so that further trigger events before the deferred Destroy cannot hit
            // again; the copy of the effect is removed after 0.5 s.
            isActivated = false;
            if (effect != null)
                Destroy(Instantiate(effect, transform.position, transform.rotation), 0.5f);
            Destroy(gameObject);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        isActivated = true;
    }
}
