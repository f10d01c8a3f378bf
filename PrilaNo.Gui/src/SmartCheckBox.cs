/*
 * A CheckBox bound to a bool or bool? property through a PropertyDescriptor. prevValue holds the
 * last known value and is shared by the click path and the timer. A click writes the new state to
 * the property, and a 100 ms timer reads the property and redraws when it has changed. A null
 * value is shown as Indeterminate.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.Drawing.Design;

namespace PrilaNo.Gui
{
	public class SmartCheckBox: CheckBox
	{
		public SmartCheckBox ()	: base()
		{
			timer.Interval = 100;
			timer.Tick += new EventHandler(timer_Tick);
			timer.Start ();
		}

		bool? prevValue = null;

		void display ()
		{
			// The three checks cover null, false and true, so exactly one state is set before the
			// refresh.
			if (prevValue == null)
			{
				CheckState = CheckState.Indeterminate;
			}
			if (prevValue == false)
			{
				CheckState = CheckState.Unchecked;
			}
			if (prevValue == true)
			{
				CheckState = CheckState.Checked; 
			}
		
			Refresh ();

		}

		private Timer timer= new Timer ();

		protected override void OnClick (EventArgs e)
		{
			base.OnClick (e);


			switch (CheckState)
			{
				case CheckState.Unchecked :
					prevValue= false; break;
				case CheckState.Checked :	
					prevValue = true; break;
				case CheckState.Indeterminate :
					prevValue = null; break;
			}

			// Nothing is written before a property is bound.
			if (descriptor == null)
				return;
			// For a plain bool property, a null state is written as false.
			if (propertyType == typeof(bool))
			{
				if (prevValue == true)
					descriptor.SetValue(component, true);
				else
					descriptor.SetValue (component, false);
			}
			else
			{
				descriptor.SetValue (component, prevValue);
			}
		}

		protected override void Dispose (bool disposing)
		{
			base.Dispose (disposing);
			timer.Dispose();
		}

		object component;
		PropertyDescriptor descriptor;
		Type propertyType;

		public void SetPropertyDescriptorAndObject (PropertyDescriptor pDescriptor, object component)
		{
			// Passing both as null does nothing and leaves any earlier binding in place. Passing
			// only one as null throws.
			if (pDescriptor == null && component == null)
				return;
			if (pDescriptor == null || component == null)
			{
				throw new ArgumentException ("pDescriptor or component is null.");
			}
			propertyType = pDescriptor.PropertyType;
			if ((propertyType != typeof (bool)) && (propertyType != typeof (bool?)))
			{
				throw new ArgumentException (string.Format ("Not supported this type: '{0}'", propertyType.FullName));
			}
			// Only bool? gets ThreeState, which lets clicks reach Indeterminate and write null.
			if (propertyType != typeof (bool))
			{
				ThreeState = true;
			}
			else
			{
				ThreeState = false;
			}
			object val = pDescriptor.GetValue (component);
			descriptor = pDescriptor;
			this.component = component;

			prevValue = getBoolValue (val);

			display ();
		}

		bool? getBoolValue (object val)
		{
			if (propertyType == typeof (bool))
			{
				return (bool) val;
			}
			else
			{
				return  (bool?) val;
			}
		}

		void timer_Tick(object sender, EventArgs e)
		{
			bool isUpToDate=true;
			// Without a bound component, display runs on every tick and shows the last clicked
			// state, or Indeterminate if there is none.
			if (component != null)
			{
				bool? newValue = getBoolValue (descriptor.GetValue (component));
				if (newValue == null)
				{
					if (prevValue != null)
						isUpToDate=false;

				}
				else if (prevValue == null)
				{
					isUpToDate = false;
				}
				else if (newValue == true && prevValue == false || newValue == false && prevValue == true)
				{
					isUpToDate = false;
				}
					
				if (!isUpToDate)
				{
				prevValue = newValue;
				display (); 
				}
			}
			else
				display ();
		}
	}
}
