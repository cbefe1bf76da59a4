/// <summary>
/// Two cup locks: cup_girl is zero and cup_panda is one.
/// </summary>
public enum PurchaseLock
{
    cup_girl,
    cup_panda
}
