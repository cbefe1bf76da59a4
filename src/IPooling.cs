/// <summary>
/// Gives a pooled object its pool, which AudiosourceAtPoint uses to return itself.
/// </summary>
public interface IPooling
{
    void SetOwnPool(Pool pool);
}
