/*
 * Contract for objects that recompute their own state through a parameterless Update call.
 */
namespace Spine {
	public interface IUpdatable {
		void Update ();
	}
}
