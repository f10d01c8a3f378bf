using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace PrilaNo.Diagnostics {
	/// <summary>
	/// Sums the time spent under each name.
	/// </summary>
	public class MultiPeriodTimeMeasurer {
		public static readonly MultiPeriodTimeMeasurer Default = new MultiPeriodTimeMeasurer();

		readonly Dictionary<string, TimeSpan> totals = new Dictionary<string, TimeSpan>();

		/// <summary>
		/// Disposing the result adds the time since this call to the name's total.
		/// </summary>
		public IDisposable Measurer(string name) {
			return new Period(this, name);
		}

		class Period : IDisposable {
			readonly MultiPeriodTimeMeasurer owner;
			readonly string name;
			readonly Stopwatch watch = Stopwatch.StartNew();

			public Period(MultiPeriodTimeMeasurer owner, string name) {
				this.owner = owner;
				this.name = name;
			}

			public void Dispose() {
				lock (owner.totals) {
					TimeSpan total;
					owner.totals.TryGetValue(name, out total);
					owner.totals[name] = total + watch.Elapsed;
				}
			}
		}
	}
}
