/*
 * Type converter that says it supports properties and returns the value's own properties through
 * TypeDescriptor, filtered as asked. A property grid can therefore expand such values into
 * sub-properties.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System;

namespace PrilaNo.Gui
{
    [Serializable]
    public class ExtendedConverter : TypeConverter
    {
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value
            , Attribute[] filter)
        {
            return TypeDescriptor.GetProperties(value, filter);
        }
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
    }
}
