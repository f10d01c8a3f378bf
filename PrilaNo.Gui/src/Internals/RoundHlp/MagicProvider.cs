/*
 * Holds a shared small tolerance, 1e-8, as a static read-only value.
 */
namespace PrilaNo.Gui.Internals.RoundHlp
{
	public class MagicProvider
	{
		public static readonly double Eps = 1e-8;
	}
}
