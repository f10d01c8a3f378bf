/*
 * An action item bound to a named method on a document object. Its toolbar image name and button
 * style come from the first ToolAttribute on that method, inherited ones included. Without one,
 * the image name is empty and the button a push button. Execute() runs the action with null sender
 * and arguments.
 */
using System;
using System.Windows.Forms;
using System.Reflection;

namespace PrilaNo.Gui
{
	public class ToolItem : ActiveActionItem, IToolItem
	{
		#region Constructor ([bool], object, string (ToolItem)

		public ToolItem(object document, string methodName) : this(true, document, methodName)
		{
		}

		public ToolItem(bool isEnabled, object document, string methodName) : base(isEnabled, document, methodName)
		{
		}

		#endregion

		public string ImageName
		{
			get
			{
				ToolAttribute attr = GetToolAttribute();
				if (attr == null) {
					return "";
				}
				return attr.ImageName;
			}
		}

		public ToolBarButtonStyle Style
		{
			get
			{
				ToolAttribute attr = GetToolAttribute();
				if (attr == null) {
					return ToolBarButtonStyle.PushButton;
				}
				return attr.Style;
			}
		}

		public void Execute()
		{
			Execute(null, null);
		}

		/// <summary>
		/// A missing attribute is written to the trace as an exception object, never thrown; null
		/// is returned.
		/// </summary>
		protected ToolAttribute GetToolAttribute()
		{
			MethodInfo info = GetMethodInfo();
			if (info != null) {
				object[] all = info.GetCustomAttributes(typeof(ToolAttribute), true);
				if ((all != null) && (all.Length > 0)) {
					return (ToolAttribute)all[0];
				}
				System.Diagnostics.Trace.WriteLine(new Exception(string.Format("Метод {0} не имеет атрибута ToolAttribute", methodName)));
			}
			return null;
		}
	}
}
