/*
 * Spine's common contract for objects that recompute state in an Update call.
 */
namespace Spine {
	public interface IUpdatable {
		void Update ();
	}
}
