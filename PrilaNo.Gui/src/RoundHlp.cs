using System;
using PrilaNo.Gui.Internals.RoundHlp;

namespace PrilaNo.Gui {
	public static class RoundHlp {
		/// <summary>
		/// Rounds to the given number of significant digits: 3.14159 and 3 give 3.14, 123456 and 3
		/// give 123000.
		/// </summary>
		public static double FixRound(double value, int digits) {
			if (Math.Abs(value) < MagicProvider.Eps) return 0;
			int shift = digits - 1 - (int)Math.Floor(Math.Log10(Math.Abs(value)));
			double factor = Math.Pow(10, Math.Abs(shift));
			if (shift >= 0) return Math.Round(value * factor, MidpointRounding.AwayFromZero) / factor;
			return Math.Round(value / factor, MidpointRounding.AwayFromZero) * factor;
		}
	}
}
