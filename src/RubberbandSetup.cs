/// <summary>
/// Gaps are in track units, skills are chances 0..1 and speed values are fractions of the top speed.
/// </summary>
[System.Serializable]
public class RubberbandSetup
{
    [System.Serializable]
    public class RacerTypeHolder
    {
        /// <summary>
        /// Gap behind the player that starts the catch-up autopilot; 0 or less never starts it.
        /// </summary>
        public float AiAutopilotStartingDistance;
        public float negativeDeadzone = 50f;
        public float positivDeadzone = 50f;
        public float rubberbandStrength = 0.5f;
        public float maxSlowDown = 0.2f;
        public float maxSpeedUp = 0.2f;
        public float generalSpeedAdjustment;
        public float evadeSkill = 0.5f;
        public float shortcutSkill = 0.5f;
        public float drivingImprecision = 0.5f;
        public float itemSkill = 0.5f;
        public float boostSkill = 0.5f;
        [System.NonSerialized]
        public RacerPlayer player;

        public RacerTypeHolder Copy()
        {
            return (RacerTypeHolder)MemberwiseClone();
        }
    }

    public RacerTypeHolder[] racerTypes = new RacerTypeHolder[0];
}
