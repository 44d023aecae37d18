/// <summary>
/// Declares the creation, reset, freeing and deletion operations that a poolable object must
/// provide.
/// </summary>
public interface PoolableObject
{
	PoolableObject Create();
	
	void Delete();

	void Free();
	
	void Reset();

	bool IsFreeable();
}
