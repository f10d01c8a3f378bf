/*
 * Null-tolerant helpers: ToString and Execute return null for null input, and NotNull turns a null
 * string into an empty one.
 */
namespace TorteBex.Library {
	public static class ObjectHlp2 {
		public static string ToString(object value) {
			return value == null ? null : value.ToString();
		}
	}

	public static class StringHlp2 {
		public static string NotNull(string value) {
			return value ?? "";
		}
	}

	public static class FunctorHlp {
		public static object Execute(Getter<object> getter) {
			return getter == null ? null : getter();
		}
	}
}
