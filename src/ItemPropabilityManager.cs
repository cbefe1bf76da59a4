/*
 * Turns a racer's race situation into a relative weight for one item type, so that items suited to
 * that situation are more likely to be picked. GetItemPropability packs the position, the three
 * gap distances and the AI flag into a State. It then dispatches on the item type to one private
 * method per item. Each method switches on the position and compares the gaps against the distance
 * thresholds. It returns one of the fixed weights or 0. No state is kept between calls.
 */
using UnityEngine;

public class ItemPropabilityManager : MonoBehaviour
{
    #region constants
    /// <summary>
    /// Weights from largest to smallest (200, 120, 75, 50, 35, 20, 5). Every item method returns
    /// one of these or 0, so results run from 0 to 200.
    /// </summary>
    private const int probA = 200;
    private const int probB = 120;
    private const int probC = 75;
    private const int probD = 50;
    private const int probE = 35;
    private const int probF = 20;
    private const int probG = 5;

    /// <summary>
    /// Gap thresholds. Far, long and middle are mostly tested with &gt;= to detect a racer who is
    /// well behind. Close is tested with &lt;= to detect a tight pack.
    /// </summary>
    private const int farDistance = 900;
    private const int longDistance = 250;
    private const int middleDistance = 100;
    private const int closeDistance = 25;
    #endregion

    #region functions

    /// <summary>
    /// Bundles the call's inputs so each item method takes a single argument.
    /// </summary>
    private class State
    {
        public float distanceToFirstRacer;
        public float distanceToNextRacer;
        public float distanceToPreviousRacer;
        public bool isAI;
        /// <summary>
        /// Backing value for globalPosition; stays 0 until the setter runs.
        /// </summary>
        private int _gP = 0;

        public int globalPosition
        {
            get
            {
                return _gP;
            }
            set
            {
                // The setter reads distanceToPreviousRacer, so that field must be assigned before
                // globalPosition. When it is exactly -1, the stored position becomes 6 whatever
                // value is passed. For example, setting 2 with a previous gap of -1 stores 6.
                if (distanceToPreviousRacer == -1)
                    _gP = 6;

                else
                    _gP = value;
            }
        }
    }

    /// <summary>
    /// Builds a State from the arguments and returns the chosen item method's weight. An item type
    /// with no case logs an error and yields 0.
    /// </summary>
    public static float GetItemPropability(ItemType type, int globalPosition, float distanceToFirstRacer, float distanceToNextRacer, float distanceToPreviousRacer, bool isAI)
    {
        State currentState = new State();
        currentState.distanceToFirstRacer = distanceToFirstRacer;
        currentState.distanceToNextRacer = distanceToNextRacer;
        currentState.distanceToPreviousRacer = distanceToPreviousRacer;
        currentState.isAI = isAI;
        // Assigned last because the setter depends on distanceToPreviousRacer already being set.
        currentState.globalPosition = globalPosition;

        switch (type)
        {
            case ItemType.autopilot:
                return Autopilot(currentState);

            case ItemType.blackout:
                return Blackout(currentState);

            case ItemType.boost:
                return Boost(currentState);

            case ItemType.boxingGloves:
                return BoxingGloves(currentState);

            case ItemType.dirt:
                return Dirt(currentState);

            case ItemType.frisbee:
                return Frisbee(currentState);

            case ItemType.itemBomb:
                return ItemBomb(currentState);

            case ItemType.standardWeapon:
                return StandardWeapon(currentState);

            case ItemType.waterbomb:
                return Waterbomb(currentState);

            default:
                Debug.LogError("Item does not exist");
                return 0;
        }
    }

    /// <summary>
    /// Only positions 3 to 6 can get a nonzero weight; positions 1, 2 and any other value get 0
    /// without logging. In every branch that tests isAI, an AI racer gets a smaller weight than a
    /// human in the same case.
    /// </summary>
    private static float Autopilot(State state)
    {
        switch (state.globalPosition)
        {
            case 3:
                if (state.distanceToNextRacer >= longDistance)
                {
                     if (state.isAI) return probF;

                    else

                        return probE;
                }
                else if (state.distanceToNextRacer >= middleDistance)
                {
                    if (state.isAI) return probG;

                    else

                        return probF;
                }
                else
                {
                    return 0;
                }

            case 4:
                if (state.distanceToNextRacer >= longDistance)
                {
                    if (state.isAI)
                        return probF;

                    else


                        return probE;
                }
                else if (state.distanceToNextRacer >= middleDistance)
                {
                    if (state.isAI)
                        return probG;
                    else
                        return probF;
                }
                else
                {
                    return 0;
                }
            case 5:
                // The leader gap is checked before the next-racer gap, so it takes priority. For
                // example, with 1000 to the first racer and 50 to the next, a human gets 200, not
                // 5.
                if (state.distanceToFirstRacer >= farDistance)
                {
                    if (state.isAI)
                        return probD;

                    else

                        return probA;
                }
                else if (state.distanceToNextRacer >= longDistance)
                {
                    if (state.isAI)
                        return probF;

                    else


                        return probE;
                }
                else if (state.distanceToNextRacer >= middleDistance)
                {
                    if (state.isAI)
                        return probG;

                    else

                        return probF;
                }
                else
                {
                    // Even when close to the racer ahead, position 5 keeps a small weight of 5,
                    // where positions 3 and 4 get 0.
                    return probG;
                }
            case 6:
                if (state.distanceToFirstRacer >= farDistance)
                {
                    if (state.isAI)
                        return probC;

                    else


                        return probA;
                }
                else if (state.distanceToNextRacer >= longDistance)
                {
                    if (state.isAI)
                        return probE;

                    else

                        return probD;
                }
                else if (state.distanceToNextRacer >= middleDistance)
                {
                    if (state.isAI)
                        return probF;

                    else


                        return probE;
                }
                else
                {
                    return probF;
                }
            default:
                return 0;
        }
    }

    /// <summary>
    /// Never offered to position 1. Higher weights require larger gaps further back. Position 3
    /// measures its gap to the first racer against the long threshold, unlike positions 2 and 4,
    /// which look at the next racer first. Position 6 always gets at least 35.
    /// </summary>
    private static float Blackout(State state)
    {
        switch (state.globalPosition)
        {
            case 1:
                return 0;

            case 2:
                if (state.distanceToNextRacer >= longDistance)
                    return probF;

                else
                    return 0;
            case 3:
                if (state.distanceToFirstRacer >= longDistance)
                    return probF;

                else
                    return 0;

            case 4:
                if (state.distanceToNextRacer >= longDistance)
                    return probD;
                else if (state.distanceToFirstRacer >= farDistance)
                    return probE;
                else
                    return 0;

            case 5:
                if (state.distanceToNextRacer >= longDistance || state.distanceToFirstRacer >= farDistance)
                    return probD;

                else
                    return 0;

            case 6:
                if (state.distanceToNextRacer >= longDistance)
                    return probD;

                else
                    return probE;

            default:
                // Blackout, Boost, Frisbee, ItemBomb, StandardWeapon and Waterbomb log
                // out-of-range positions. Autopilot, BoxingGloves and Dirt return 0 silently.
                Debug.LogError("Player Position is not between 1 and 6.");
                return 0;
        }
    }

    /// <summary>
    /// Zero for the leader, and larger gaps to the racer ahead give more weight. At position 2, a
    /// gap of 300 gives 120, 150 gives 75 and 50 gives 50. Position 6 always gets 120.
    /// </summary>
    private static float Boost(State state)
    {
        switch (state.globalPosition)
        {
            case 1:
                return 0;

            case 2:
                if (state.distanceToNextRacer >= longDistance)
                    return probB;

                else if (state.distanceToNextRacer >= middleDistance)
                    return probC;

                else
                    return probD;

            case 3:
                if (state.distanceToNextRacer >= middleDistance)
                    return probC;

                else
                    return probD;

            case 4:
                if (state.distanceToNextRacer >= middleDistance)
                    return probB;

                else
                    return probC;

            case 5:
                if (state.distanceToNextRacer >= middleDistance)
                    return probB;

                else
                    return probC;

            case 6:
                return probB;

            default:
                Debug.LogError("Player Position is not between 1 and 6.");
                return 0;
        }
    }

    /// <summary>
    /// The leader always gets 35. Positions 2 to 5 need a tight pack on both sides. Position 6 and
    /// anything else fall to the default 0.
    /// </summary>
    private static float BoxingGloves(State state)
    {
        switch (state.globalPosition)
        {
            case 1:
                return probE;

            case 2:
                // Both gaps must be at most 25. For example, next 20 with previous 30 returns 0.
                if (state.distanceToNextRacer <= closeDistance && state.distanceToPreviousRacer <= closeDistance)
                    return probE;

                else
                    return 0;

            case 3:
                if (state.distanceToNextRacer <= closeDistance && state.distanceToPreviousRacer <= closeDistance)
                    return probE;

                else
                    return 0;

            case 4:
                if (state.distanceToNextRacer <= closeDistance && state.distanceToPreviousRacer <= closeDistance)
                    return probE;

                else
                    return 0;

            case 5:
                if (state.distanceToNextRacer <= closeDistance && state.distanceToPreviousRacer <= closeDistance)
                    return probF;

                else
                    return 0;

            default:
                return 0;
        }
    }

    /// <summary>
    /// Only positions 3 to 6 with at least 250 to the first racer get a weight. Position 6 gets 20,
    /// lower than the 35 given to positions 3 to 5.
    /// </summary>
    private static float Dirt(State state)
    {
        switch (state.globalPosition)
        {
            case 3:
                if (state.distanceToFirstRacer >= longDistance)
                    return probE;

                else
                    return 0;

            case 4:
                if (state.distanceToFirstRacer >= longDistance)
                    return probE;

                else
                    return 0;

            case 5:
                if (state.distanceToFirstRacer >= longDistance)
                    return probE;

                else
                    return 0;

            case 6:
                if (state.distanceToFirstRacer >= longDistance)
                    return probF;

                else
                    return 0;

            default:
                return 0;
        }
    }

    /// <summary>
    /// The leader gets 20 only when the racer behind is within 25. Position 2 uses the same three
    /// tiers as Boost at position 2. Position 6 always gets 75.
    /// </summary>
    private static float Frisbee(State state)
    {
        switch (state.globalPosition)
        {
            case 1:
                if (state.distanceToPreviousRacer <= closeDistance)
                    return probF;

                else
                    return 0;
            case 2:
                if (state.distanceToNextRacer >= longDistance)
                    return probB;

                else if (state.distanceToNextRacer >= middleDistance)
                    return probC;

                else
                    return probD;

            case 3:
                if (state.distanceToNextRacer >= longDistance)
                    return probC;

                else
                    return probE;

            case 4:
                if (state.distanceToNextRacer >= longDistance)
                    return probC;

                else
                    return probE;

            case 5:
                if (state.distanceToNextRacer >= longDistance)
                    return probC;

                else
                    return probD;

            case 6:
                return probC;

            default:
                Debug.LogError("Player Position is not between 1 and 6.");
                return 0;
        }
    }

    /// <summary>
    /// For positions 3 to 5, a large gap (next ≥ 250 or first ≥ 900) is tested first and gives 35.
    /// Only otherwise does being closely chased give the higher 50. For example, position 4 with
    /// next 300 and previous 10 returns 35.
    /// </summary>
    private static float ItemBomb(State state)
    {
        switch (state.globalPosition)
        {
            case 1:
                if (state.distanceToPreviousRacer <= closeDistance)
                    return probE;

                else
                    return 0;

            case 2:
                if (state.distanceToNextRacer >= middleDistance)
                    return probE;

                else
                    return 0;

            case 3:
                if (state.distanceToNextRacer >= longDistance || state.distanceToFirstRacer >= farDistance)
                    return probE;

                else if (state.distanceToPreviousRacer <= closeDistance)
                    return probD;

                else
                    return 0;

            case 4:
                if (state.distanceToNextRacer >= longDistance || state.distanceToFirstRacer >= farDistance)
                    return probE;

                else if (state.distanceToPreviousRacer <= closeDistance)
                    return probD;

                else
                    return 0;

            case 5:
                if (state.distanceToNextRacer >= longDistance || state.distanceToFirstRacer >= farDistance)
                    return probE;

                else if (state.distanceToPreviousRacer <= closeDistance)
                    return probD;

                else
                    return 0;

            case 6:
                return probE;

            default:
                Debug.LogError("Player Position is not between 1 and 6.");
                return 0;
        }
    }

    /// <summary>
    /// Weight falls with position, from 120 for the leader to 5 for position 6. Positions 2 and 3
    /// get 120 only within 25 of the racer ahead, otherwise 50.
    /// </summary>
    private static float StandardWeapon(State state)
    {
        switch (state.globalPosition)
        {
            case 1:
                return probB;

            case 2:
                if (state.distanceToNextRacer <= closeDistance)
                    return probB;

                else
                    return probD;

            case 3:
                if (state.distanceToNextRacer <= closeDistance)
                    return probB;

                else
                    return probD;

            case 4:
                return probE;

            case 5:
                return probF;

            case 6:
                return probG;

            default:
                Debug.LogError("Player Position is not between 1 and 6.");
                return 0;
        }
    }

    /// <summary>
    /// Unlike most items, this tests the next-racer gap with &lt;=, favouring racers close to the
    /// one ahead. The leader always gets a weight: 75 when chased within 25, else 50. Position 6
    /// uses the wider long threshold of 250.
    /// </summary>
    private static float Waterbomb(State state)
    {
        switch (state.globalPosition)
        {
            case 1:
                if (state.distanceToPreviousRacer <= closeDistance)
                    return probC;

                else
                    return probD;

            case 2:
                if (state.distanceToNextRacer <= middleDistance)
                    return probC;

                else if (state.distanceToPreviousRacer <= closeDistance)
                    return probC;

                else
                    return 0;

            case 3:
                if (state.distanceToNextRacer <= middleDistance)
                    return probD;
                else if (state.distanceToPreviousRacer <= closeDistance)
                    return probD;
                else
                    return 0;

            case 4:
                // Same outcome as the separate if/else-if pair used at positions 2, 3 and 5,
                // written as one condition.
                if (state.distanceToNextRacer <= middleDistance || state.distanceToPreviousRacer <= closeDistance)
                    return probD;
                else
                    return 0;

            case 5:
                if (state.distanceToNextRacer <= middleDistance)
                    return probE;

                else if (state.distanceToPreviousRacer <= closeDistance)
                    return probE;

                else
                    return 0;

            case 6:
                if (state.distanceToNextRacer <= longDistance)
                    return probD;

                else
                    return 0;

            default:
                Debug.LogError("Player Position is not between 1 and 6.");
                return 0;
        }
    }
    #endregion
}
