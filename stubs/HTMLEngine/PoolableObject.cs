// Stand-in for HTMLEngine's PoolableObject: the base of pooled objects, named by the game's ObjectPoolHandler.
namespace HTMLEngine
{
	public class PoolableObject
	{
	}
}
