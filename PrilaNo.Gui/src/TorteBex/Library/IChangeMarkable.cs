/*
 * Exposes a change tick as a long value.
 */
namespace TorteBex.Library {
	public interface IChangeMarkable {
		long ChangeTick { get; }
	}
}
