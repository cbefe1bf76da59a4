/*
 * Empty component with no fields or methods, so attaching it adds no behavior.
 */
using UnityEngine;
using Ralrenix;

public class DEBUG_KEYBOARD : MonoBehaviour
{}
