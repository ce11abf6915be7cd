/*
 * Spine constraint: an updatable object with an Order fixing its update position.
 */
namespace Spine 
{
    public interface IConstraint : IUpdatable
    {
		int Order { get; }
	}
}
