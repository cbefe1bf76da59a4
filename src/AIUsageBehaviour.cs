// The project's rules for when an AI racer uses the item it holds.
public enum AIUsageBehaviour
{
    None,
    Shield,
    After5Seconds,
    InSight,
    Boost,
    Immediate
}
