/*
 * Turns an arbitrary object graph into menu actions, using member names passed in as strings.
 * MenuProviderAdapter enumerates the provider itself, or one of its IEnumerable properties, and
 * wraps each element in a MenuAdapter that carries the same names. MenuAdapter resolves caption,
 * enabled state and execution by reflection on every call. It asks the provider first and the item
 * second, and treats an empty name as not configured.
 */
using System;
using System.Collections;
using System.Reflection;
using PrilaNo.Diagnostics;
namespace PrilaNo.Gui
{
	/// <summary>
	/// адаптер меню для работы с меню
	/// </summary>
	public class MenuProviderAdapter
	{
		string Item_DisplayName_Name = "";
		string Item_IsEnabled_Name = "";
		string Item_Run_Name = "";
		object provider;
		string Provider_GetDisplayName_Name = "";

		string Provider_IsEnabled_Name = "";
		string Provider_Items_Name = "";
		string Provider_Run_Name = "";

		/// <summary>
		/// This short form enumerates the provider directly and uses only members of the items.
		/// </summary>
		public MenuProviderAdapter(object provider,
			string item_DisplayName_Name, string item_IsEnabled_Name, string item_Run_Name
			):this(provider, "", item_DisplayName_Name, item_IsEnabled_Name, item_Run_Name, "", "", "")
		{
		}
		public MenuProviderAdapter(object provider,
			string provider_Items_Name,
			string item_DisplayName_Name, string item_IsEnabled_Name, string item_Run_Name,
			string provider_GetDisplayName_Name, string provider_IsEnabled_Name, string provider_Run_Name
			)
		{
			this.provider = provider;
			this.Provider_Items_Name = provider_Items_Name;
			this.Item_DisplayName_Name = item_DisplayName_Name;
			this.Item_IsEnabled_Name = item_IsEnabled_Name;
			this.Item_Run_Name = item_Run_Name;
			this.Provider_GetDisplayName_Name = provider_GetDisplayName_Name;
			this.Provider_IsEnabled_Name = provider_IsEnabled_Name;
			this.Provider_Run_Name = provider_Run_Name;
		}
		IEnumerable Items
		{
			get
			{
				// With no property name, the provider itself must be enumerable. Otherwise it
				// needs a property of that name returning IEnumerable, and if none is found the
				// GetValue call throws.
				if (Provider_Items_Name == "")
					return (IEnumerable)provider;
				else
					return (IEnumerable)provider.GetType().GetProperty(Provider_Items_Name, typeof(IEnumerable)).GetValue(provider, null);
			}
		}
		public IActiveActionItem[] MenuItems
		{
			get
			{
				ArrayList items = new ArrayList();
				// A new adapter array is built on each read, so it follows the current contents of
				// the collection.
				foreach(object item in Items)
				{
					items.Add(new MenuAdapter(provider, item, Item_DisplayName_Name, Item_IsEnabled_Name, Item_Run_Name, Provider_GetDisplayName_Name, Provider_IsEnabled_Name, Provider_Run_Name));
				}
				return (IActiveActionItem[])items.ToArray(typeof(IActiveActionItem));
			}
		}
	}

	/// <summary>
	/// Адаптер для универсальной работы с меню
	/// </summary>
	public class MenuAdapter : IActiveActionItem
	{
		string Item_DisplayName_Name = "";
		string Item_IsEnabled_Name = "";
		string Item_Run_Name = "";

		object item;

		string Provider_GetDisplayName_Name = "";
		string Provider_IsEnabled_Name = "";
		string Provider_Run_Name = "";

		object provider;

		public MenuAdapter( object provider, object item,
			string item_DisplayName_Name, string item_IsEnabled_Name, string item_Run_Name,
			string provider_GetDisplayName_Name, string provider_IsEnabled_Name, string provider_Run_Name
			)
		{
			this.provider = provider;
			this.item = item;
			this.Item_DisplayName_Name = item_DisplayName_Name;
			this.Item_IsEnabled_Name = item_IsEnabled_Name;
			this.Item_Run_Name = item_Run_Name;

			this.Provider_GetDisplayName_Name = provider_GetDisplayName_Name;
			this.Provider_IsEnabled_Name = provider_IsEnabled_Name;
			this.Provider_Run_Name = provider_Run_Name;
		}

		public void Execute(object sender, EventArgs e) 
		{
			// When both names are set, both run in order. The provider method goes first, with the
			// item as its one argument, then the item's own parameterless method.
			if (Provider_Run_Name != "")
				InvokeMethod(provider, item, Provider_Run_Name);
			if (Item_Run_Name != "")
				InvokeMethod(item, null, Item_Run_Name);
		}

		FieldInfo GetField(object item, string name)
		{
			return item.GetType().GetField(name);
		}

		PropertyInfo GetProperty(object item, string name)
		{
			return item.GetType().GetProperty(name);
		}

		/// <summary>
		/// A property wins over a public field of the same name. If neither exists, GetField
		/// returns null and the read throws.
		/// </summary>
		object GetValue(object item, string name)
		{
			PropertyInfo pi = GetProperty(item, name);
			if (pi != null)
				return pi.GetValue(item, null);
			return GetField(item, name).GetValue(item);
		}

		/// <summary>
		/// A null item means the method is called with no arguments; otherwise the item is the
		/// single argument. The lookup is by name and argument count.
		/// </summary>
		object InvokeMethod(object provider, object item, string name)
		{
			object[] parameters = null;
			if (item != null)
				parameters = new object[]{item};

			return provider.GetType().InvokeMember(name, BindingFlags.InvokeMethod, null, provider, parameters);
		}

		public string Caption
		{
			get
			{
				// The provider method takes precedence; it receives the item and must return a
				// string.
				if (Provider_GetDisplayName_Name != "")
					return (string)InvokeMethod(provider, item, Provider_GetDisplayName_Name);
				else if (Item_DisplayName_Name != "")
					return (string)GetValue(item, Item_DisplayName_Name);
				return "";
			}
		}

		public bool IsEnabled
		{
			get
			{
				// The provider-side name is read as a property or field of the provider, not
				// called with the item, so every item built from one provider gets the same value.
				if (Provider_IsEnabled_Name != "")
					return (bool)GetValue(provider, Provider_IsEnabled_Name);
				else if (Item_IsEnabled_Name != "")
					return (bool)GetValue(item, Item_IsEnabled_Name);
				return true;
			}
		}

		public string Name
		{
			get
			{
				// Returns the configured member name, not the caption text, using the same
				// precedence as Caption.
				if (Provider_GetDisplayName_Name != "")
					return Provider_GetDisplayName_Name;
				else if (Item_DisplayName_Name != "")
					return Item_DisplayName_Name;
				return "";
			}
		}
	}
}
