/*
 * Contract for objects updated with a tick counter and a float time delta.
 */
namespace InControl
{
	public interface IUpdateable
	{
		void Update( ulong updateTick, float deltaTime );
	}
}
