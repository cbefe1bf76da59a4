// The project's pooled-object hook: a Pool tells its objects which pool they belong to.
public interface IPooling
{
    void SetOwnPool(Pool pool);
}
