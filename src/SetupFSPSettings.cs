/*
 * Empty MonoBehaviour with no fields or methods; attaching it adds no behaviour.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SetupFSPSettings : MonoBehaviour
{
}
