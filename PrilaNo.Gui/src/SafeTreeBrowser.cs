/*
 * Wraps another ITreeBrowser so tree building never sees exceptions or nulls. A null inner
 * browser, a null result or a thrown exception yields an empty child collection or an empty name,
 * and the exception is written to Trace.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using TorteBex.Library;

namespace PrilaNo.Gui {
	public class SafeTreeBrowser : ITreeBrowser {
		public SafeTreeBrowser(ITreeBrowser browser) {
			this.browser = browser;
		}
		public ITreeBrowser Browser { get { return browser; } }

		public ICollection Childs(object member) {
			try {
				ICollection res = null;
				if (browser != null)
					res = browser.Childs(member);
				if (res == null)
					return Empty;
				return res;
			} catch (Exception err) {
				Trace.Write(err);
			}
			return Empty;
		}

		public string Name(object member) {
			try {
				string res = null;
				if (browser != null)
					res = browser.Name(member);
				if (res == null)
					return "";
				return res;
			} catch (Exception err) {
				Trace.Write(err);
			}
			return "";
		}
		#region Применные аттрибуты

		private ITreeBrowser browser;
		/// <summary>
		/// One shared zero-length array serves every empty child result.
		/// </summary>
		private static readonly object[] Empty = new object[] {};

		#endregion
	}
}
