/*
 * An action item with an enabled state whose Execute serves as a click handler.
 */
using System;

namespace PrilaNo.Gui {
	public interface IActiveActionItem : IActionItem {
		void Execute(object sender, EventArgs e);
		bool IsEnabled { get; }
	}
}
