using UnityEngine;

public class Checkpoint : MonoBehaviour
{
    /// <summary>
    /// A combiner is start and end line at once, as on a loop track.
    /// </summary>
    public enum GoalType
    {
        combiner, start, end
    }

    public GoalType type;
}
