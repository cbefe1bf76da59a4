/*
 * An empty component that adds no behaviour beyond MonoBehaviour itself.
 */
using UnityEngine;

public class CharacterEditorRacerPreview : MonoBehaviour
{
}
