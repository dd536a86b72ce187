/*
 * Lists the ways drawn output can combine with whatever lies beneath it.
 */
namespace Spine {
	public enum BlendMode {
		normal, additive, multiply, screen
	}
}
