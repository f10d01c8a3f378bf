/*
 * Adapts a RoundLabel to IControlInitializing. Init passes the descriptor and instance to the
 * label, Control returns that label, and Dispose disposes it, so the label is unusable after
 * disposal.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace PrilaNo.Gui.PropertyBoxDataGrid {
	class RoundLabelInitializing : IControlInitializing, IDisposable {
		RoundLabel roundLabel;
		public RoundLabelInitializing(RoundLabel roundLabel) { this.roundLabel = roundLabel; }
		#region IDisposable Members

		public void Dispose() {
			roundLabel.Dispose();
		}

		#endregion

		#region IControlInitialzing Members
		public void Init(PropertyDescriptor propertyDescriptor, object instance) {
			roundLabel.SetDescriptorAndObject(propertyDescriptor,instance);
		}
		public Control Control {
			get { return roundLabel; }
		}
		#endregion
	}
}
