/*
 * Turns action items into MenuItem objects, wiring Click to Execute and Enabled to IsEnabled. An
 * empty caption becomes a separator. Items that throw while being built are traced and skipped.
 * When none remain, a single separator is returned, so the array is never empty.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Windows.Forms;
using TorteBex.Library;

namespace PrilaNo.Gui
{

	public class MenuItemsHlp
	{
		/// <summary>
		/// Создает список пунктов меню на основе
		/// набора действий
		/// </summary>
		public static MenuItem [] CreateMenuItems (
			IActiveActionItem[] items)
		{
			ArrayList list = new ArrayList ();
			foreach (IActiveActionItem item in items)
			{
				try
				{
					MenuItem menuItem = new MenuItem (item.Caption);
					if (item.Caption == "")  // специальный случай(разделитель)
					{
						menuItem.Text = "-";
					}
					menuItem.Click += new EventHandler (item.Execute);
					menuItem.Enabled = item.IsEnabled;

					list.Add (menuItem);
				}
				catch (Exception ex)
				{
					Trace.WriteLine (ex);
				}
			}

			if (list.Count == 0)
			{
				return new MenuItem [] {new MenuItem ("-")};
			}

			return (MenuItem[]) list.ToArray (typeof (MenuItem));
		}
	}

}
