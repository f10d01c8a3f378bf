/*
 * Makes property grids show any collection as "List [n]", where n is its item count. It also lets
 * IList values expand into one child property per element, read and written by position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace PrilaNo.Gui
{
	/// <summary>
	/// исправление отображения списков
	/// </summary>
	public class CollectionTypeConverter:CollectionConverter
	{
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (value is ICollection && destinationType == typeof(string) )
			{
				ICollection col = (ICollection)value;
				return string.Format("List [{0}]", col.Count);
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			List<PropertyDescriptor> props = new List<PropertyDescriptor>();

			if (value is IList)
			{
				IList list = (IList)value;
				// Each element gets a descriptor named by its index and typed by the element's
				// runtime type, or object when the element is null. A non-list value yields an
				// empty read-only collection.
				for(int i = 0; i < list.Count; i++)
				{
					Type elementType = typeof(object);
					if (list[i]!=null)
						elementType = list[i].GetType();
					props.Add(new CollectionPropertyDescriptor(value.GetType(), elementType, i));
				}
			}
			return new PropertyDescriptorCollection(props.ToArray(), true);
		}

		/// <summary>
		/// Overrides the base answer so the grid offers expansion for these values.
		/// </summary>
		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return true;
		}
	}
}
