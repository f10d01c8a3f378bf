using System;
using System.Collections;

namespace TorteBex.Library {
	/// <summary>
	/// Compares a value with the one kept under its key; disposing keeps the new value there.
	/// </summary>
	public class Caching : IDisposable {
		Hashtable storage;
		string key;

		public Caching(Hashtable storage, object value, string key) {
			this.storage = storage;
			this.key = key;
			OldValue = storage[key];
			NewValue = value;
		}

		public object OldValue { get; private set; }
		public object NewValue { get; private set; }
		public bool IsChanged { get { return !Equals(OldValue, NewValue); } }

		public void Dispose() {
			storage[key] = NewValue;
		}
	}
}
