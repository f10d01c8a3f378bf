/*
 * Forwards an exception to PrilaNo.Diagnostics.TraceHlp, which writes it to trace.
 */
using System;
using PrilaNo.Diagnostics;

namespace TorteBex.Library {
	public static class TraceHlp2 {
		public static void WriteException(Exception e) {
			TraceHlp.WriteException(e);
		}
	}
}
