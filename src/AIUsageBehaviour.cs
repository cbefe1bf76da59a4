/// <summary>
/// Six named behaviours; None is zero, the default of an unset field.
/// </summary>
public enum AIUsageBehaviour
{
    None,
    Shield,
    After5Seconds,
    InSight,
    Boost,
    Immediate
}
