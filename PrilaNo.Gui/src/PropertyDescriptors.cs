/*
 * SimplePropertyDescriptor fixes the component and property types at construction. It derives
 * reset, read-only and converter behaviour from those types and its attributes, and leaves
 * GetValue and SetValue to subclasses. CollectionPropertyDescriptor is one such subclass: it
 * exposes a single list slot, named like "[3]", read and written by index on any IList component.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using TorteBex.Library;

namespace PrilaNo.Gui
{
	/// <summary>
	/// упрощенный PropertyDescriptor
	/// </summary>
public abstract class SimplePropertyDescriptor : PropertyDescriptor
{
	Type componentType;
	Type propertyType;
	public SimplePropertyDescriptor(Type componentType, string name, Type propertyType, Attribute[] attributes)
		: base(name, attributes.NotNull())
	{
		this.componentType = componentType;
		this.propertyType = propertyType;
	}
	/// <summary>
	/// Reset is offered only when a DefaultValue attribute exists and the current value differs from it.
	/// </summary>
	public override bool CanResetValue(object component)
	{
		DefaultValueAttribute defaultValue = (DefaultValueAttribute)Attributes[typeof(DefaultValueAttribute)];
		if (defaultValue==null)
			return false;
		return !object.Equals(defaultValue.Value, GetValue(component));
	}

	public override void ResetValue(object component)
	{
		DefaultValueAttribute defaultValue = (DefaultValueAttribute) Attributes[typeof(DefaultValueAttribute)];
		if (defaultValue!=null) 
			SetValue(component, defaultValue.Value);
	}

	/// <summary>
	/// Values are never reported as needing to be persisted.
	/// </summary>
	public override bool ShouldSerializeValue(object component)
	{
		return false;
	}
	
	public override Type ComponentType
	{
		get
		{
			return componentType;
		}
	}
	public override TypeConverter Converter
	{
		get
		{
			// The converter comes from the declared property type on each read, not from the
			// runtime value.
			return TypeDescriptor.GetConverter(propertyType);
		}
	}
	public override bool IsReadOnly
	{
		get
		{
			// Contains compares attribute values, so only ReadOnly(true) makes the property
			// read-only; ReadOnly(false) does not.
			return Attributes.Contains(ReadOnlyAttribute.Yes);
		}
	}
	public override Type PropertyType
	{
		get
		{
			return propertyType;
		}
	}

}
public class CollectionPropertyDescriptor: SimplePropertyDescriptor
{
	int index;
	/// <summary>
	/// Example: index 3 produces the property name "[3]".
	/// </summary>
	public CollectionPropertyDescriptor(Type type, Type elementType, int index):base(type, String.Format("[{0}]", index), elementType, null)
	{
		this.index = index;
	}

	public override object GetValue(object component)
	{
		// A component that is not a list reads as null, and writes to it are ignored.
		if (component is IList)
			return ((IList)component)[index];
		return null;
	}

	public override void SetValue(object component, object value)
	{
		if (component is IList)
			((IList)component)[index] = value;
	}
}
}
