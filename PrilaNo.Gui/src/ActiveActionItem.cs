/*
 * Binds an action to a parameterless instance method of a target object, found by name through
 * reflection, whether public or not. Caption comes from that method's DisplayName attribute.
 * IsEnabled requires the flag to be set, the method to be found and the caption to be non-empty.
 * Execute invokes the method only when IsEnabled holds. The method is looked up again on each of
 * these reads, so a missing method is written to Trace every time.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;
using PrilaNo.Diagnostics;

namespace PrilaNo.Gui
{
	public class ActiveActionItem:IActiveActionItem
	{
		protected object document;

		protected bool isEnabled;

		protected string methodName;

		public ActiveActionItem(object document, string methodName):this(true, document, methodName)
		{
		}

		public ActiveActionItem(bool isEnabled, object document, string methodName)
		{
			this.isEnabled = isEnabled;
			this.document = document;
			this.methodName = methodName;
		}

		public void Execute(object sender, EventArgs e) 
		{
			if (IsEnabled)
			{
				MethodInfo method = GetMethodInfo();
				if (method != null)
					method.Invoke(document, new object[] {} );
			}
		}

		protected MethodInfo GetMethodInfo()
		{
			if (document == null)
				return null;
			try 
			{
				MethodInfo[] methods = document.GetType().GetMethods(BindingFlags.Instance|BindingFlags.Public|BindingFlags.NonPublic);
				MethodInfo found = null;
				foreach(MethodInfo method in methods)
				{
					// The first match in reflection order wins, and overloads that take parameters
					// are skipped.
					if (method.Name == methodName && method.GetParameters().Length == 0)
					{
						found = method;
						break;
					}
				}
				if (found == null)
				{
					Trace.WriteLine(new Exception(String.Format("В объекте '{0}' нет метода '{1}'", document, methodName)));
					return null;
				}
				return found;
			}
			catch (Exception ex)
			{
				// Reflection errors are logged, not thrown, so callers get null just as they do
				// for a missing method.
				Trace.WriteLine(new Exception(String.Format("В объекте '{0}' не найден метод '{1}'", document, methodName), ex));
				return null;
			}
		}

		public string Caption
		{
			get
			{
				MethodInfo method = GetMethodInfo();
				if (method != null)
				{
					// Inherited DisplayName attributes count too, and only the first one found is
					// used. Without one, the caption is empty and IsEnabled turns false.
					object[] attributes = method.GetCustomAttributes(typeof(System.ComponentModel.DisplayNameAttribute), true);
					if (attributes != null && attributes.Length > 0)
						return ((System.ComponentModel.DisplayNameAttribute)attributes[0]).DisplayName;
					else
						Trace.WriteLine(new Exception(String.Format("Метод {0} не имеет атрибута DisplayName", methodName)));
				}
				return "";
			}
		}

		public bool IsEnabled
		{
			get
			{
				if (!isEnabled)
					return false;
				if (GetMethodInfo() == null)
					return false;
				if (Caption == "")
					return false;
				return true;
			}
		}

		public string Name
		{
			get
			{
				return methodName;
			}
		}
	}
}
