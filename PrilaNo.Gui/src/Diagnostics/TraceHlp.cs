using System;
using System.Diagnostics;

namespace PrilaNo.Diagnostics {
	public static class TraceHlp {
		public static void WriteException(Exception e) {
			// Trace.WriteLine takes the exception's ToString, so the message comes with its type
			// and stack trace.
			Trace.WriteLine(e);
		}
	}
}
