/// <summary>
/// Hooks for objects taken from and given back to a pool.
/// </summary>
public interface IReusable
{
    void OnSpawn();
    void OnUnspawn();
}
