using System;
using System.Collections.Generic;

namespace TorteBex.Library {
	public static class CollectionHlp {
		/// <summary>
		/// The first element the predicate accepts, or default when none does.
		/// </summary>
		public static T Find<T>(IEnumerable<T> collection, Predicate<T> match) {
			foreach (T item in collection) {
				if (match(item)) return item;
			}
			return default(T);
		}

		/// <summary>
		/// Element-wise equality; a null array equals only null.
		/// </summary>
		public static bool AreEqual<T>(T[] a, T[] b) {
			if (a == null || b == null) return a == null && b == null;
			if (a.Length != b.Length) return false;
			for (int i = 0; i < a.Length; i++) {
				if (!Equals(a[i], b[i])) return false;
			}
			return true;
		}
	}
}
