// The project's content keys unlocked by a purchase.
public enum PurchaseLock
{
    cup_girl,
    cup_panda
}
