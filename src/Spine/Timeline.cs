/*
 * Contract for applying a skeleton's animated state between lastTime and time, given an events
 * list and alpha.
 */
namespace Spine {
	public interface Timeline {
		void Apply (Skeleton skeleton, float lastTime, float time, ExposedList<Event> events, float alpha);
	}
}
