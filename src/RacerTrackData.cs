using UnityEngine;

/// <summary>
/// Holds one racer's lap and track position, used to rank racers. The offsets, lap count and
/// useEndOffset are static, so every racer shares them.
/// </summary>
public class RacerTrackData
{
    public bool finishedRace; //true when the racer crossed the finishingline on his last lap

    public static float startOffset; //normalizedOffset from start, trackpiece to trackpiece
    public static float endOffset; //normalizedOffset from end , trackpiece to trackpiece

    public int lap;
    public static int maxLaps;

    float progressPerCheckpoint;

    public Racer racer;
    public Vector3 tangent; //what st8 we currently are. (Vector3 forward = 0o)
    public Vector3 nearestPoint;//The closest point to the trackingline
    public Vector3 recoverPoint; //If we stuck somewhere in the void. Place him here.

    public int posChangeSinceLastTest;
    public float currentCheckpointProgress; //progress alpha of currentCheckpoint (0 to 1);
    public float posAlpha;

    public static bool useEndOffset = true;

    float _aC = -1; //Alphacutoff
    /// <summary>
    /// This is computed once, on first read, and then cached. Changing startOffset or endOffset
    /// afterwards has no effect on an instance that has already read it.
    /// </summary>
    float alphaCutoff { get { if (_aC < 0) { _aC = startOffset + 1f - endOffset; } return _aC; } }

    public float posAlphaNormalized
    {
        get
        {

            if (!useEndOffset)
            {
                // This wraps the position so the start offset becomes 0. For example, posAlpha
                // 0.05 with startOffset 0.1 gives (1 + 0.05 - 0.1) % 1 = 0.95.
                return (1f + posAlpha - startOffset) % 1f;

            }
            else
            {
                // alphaCutoff = startOffset + 1 - endOffset, so the divisor is endOffset -
                // startOffset. With start 0.1 and end 0.9, posAlpha 0.5 gives 0.4 / 0.8 = 0.5.
                return (posAlpha - startOffset) / (1f - alphaCutoff);
            }
        }
    }

    float _v;
    public float posAlphaAllLaps
    {
        get
        {
            // A racer that has not started a lap counts as having no progress.
            if (lap == 0) { return 0; }

            _v = posAlphaNormalized;
            // A reading below the current checkpoint, or more than two checkpoints ahead of it, is
            // treated as unreliable and falls back to the checkpoint progress.
            if (_v < currentCheckpointProgress || _v > currentCheckpointProgress + (progressPerCheckpoint * 2f))
            {
                _v = currentCheckpointProgress;
            }

            // This combines the lap and the in-lap position into a 0..1 value across the whole
            // race. For example, lap 2 at 0.5 with maxLaps 3 gives 1.5 / 3 = 0.5. maxLaps must be
            // non-zero.
            _v = (_v + lap - 1f) / maxLaps;

            return _v;
        }
    }

    public RacerTrackData(Racer racer, float progressPerCheckpoint)
    {
        this.progressPerCheckpoint = progressPerCheckpoint;
        posAlpha = 0;
        lap = 0;
        tangent = Vector3.forward;
        nearestPoint = Vector3.zero;
        // Starts the racer one checkpoint before the end of the lap, so the first checkpoint
        // crossed at the start line reads as the end of the lap.
        currentCheckpointProgress = 1f - progressPerCheckpoint;
        this.racer = racer;
    }
}
