namespace TorteBex.Library {
	public static class ArrayHlp2 {
		public static bool CompareByEachElement(string[] a, string[] b) {
			return CollectionHlp.AreEqual(a, b);
		}

		public static byte[] GetRange(byte[] array, int start, int count) {
			byte[] result = new byte[count];
			System.Array.Copy(array, start, result, 0, count);
			return result;
		}

		/// <summary>
		/// The array itself, or the shared empty one for null.
		/// </summary>
		public static T[] NotNull<T>(this T[] array) {
			return array ?? Array<T>.Empty;
		}
	}

	public static class Array<T> {
		public static readonly T[] Empty = new T[0];
	}
}
