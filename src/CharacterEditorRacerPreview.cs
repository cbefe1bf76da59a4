// The project's character editor racer preview (the code uses no member).
using UnityEngine;

public class CharacterEditorRacerPreview : MonoBehaviour
{
}
