/*
 * Builds grid column descriptors from a data type by reflection and exposes each member through a
 * single IGridColumn shape. GetAutoColumns takes every public instance field and property.
 * GetColumns takes only members marked with ColumnAttribute, including non-public ones, and
 * GetColumn searches that attributed set by name. Each Column reads and writes its member by
 * reflection. It answers metadata queries from its ColumnAttribute first and then from its
 * ColumnExtensionAttribute list.
 */
using System;
using System.Collections.Generic;
using TorteBex.Library;
using System.Reflection;
using System.ComponentModel;

namespace PrilaNo.Gui
{
    public class ColumnBinder
    {
        /// <summary>
        /// Uses member names as column names and ignores ColumnAttribute naming. Inherited public
        /// members are included because GetMembers returns them.
        /// </summary>
        public static IList<IGridColumn> GetAutoColumns(Type dataType)
        {
            List<IGridColumn> columns = new List<IGridColumn>();
            foreach (MemberInfo memberInfo in dataType.GetMembers(BindingFlags.Public | BindingFlags.Instance))
            {
                if (memberInfo.MemberType == MemberTypes.Field
                    || memberInfo.MemberType == MemberTypes.Property)
                {
                    columns.Add(new Column(memberInfo.Name
                        , memberInfo
                        , (ColumnExtensionAttribute[])memberInfo.GetCustomAttributes(typeof(ColumnExtensionAttribute), true)));
                }
            }
            return columns;
        }

        /// <summary>
        /// Matches with case-sensitive ordinal string equality. It searches only attributed
        /// columns, so a member that only GetAutoColumns would produce is not found here.
        /// </summary>
        public static IGridColumn GetColumn(Type dataType, string columnName)
        {
            return CollectionHlp.Find(GetColumns(dataType)
                , delegate(IGridColumn column) {
                    return column.Name == columnName;
                });
        }
       
        /// <summary>
        /// Includes any member kind carrying ColumnAttribute. Column names come from the attribute,
        /// or from the member name when the attribute's Name is null.
        /// </summary>
        public static IList<IGridColumn> GetColumns(Type dataType)
        {
            List<IGridColumn> columns = new List<IGridColumn>();
            foreach (MemberInfo memberInfo in dataType.GetMembers(
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                ColumnAttribute attr = (ColumnAttribute)Attribute.GetCustomAttribute(memberInfo, typeof(ColumnAttribute));
                if (attr != null)
                {
                    string name = attr.Name;
                    if (name == null)
                        name = memberInfo.Name;
                    columns.Add(new Column(name
                        , memberInfo
                        , (ColumnExtensionAttribute[])memberInfo.GetCustomAttributes(typeof(ColumnExtensionAttribute), true)));
                }
            }
            return columns;
        }

        /// <summary>
        /// Wraps one field or property. The extension array is kept as passed, and
        /// GetCustomAttributes yields an empty array when there are none.
        /// </summary>
        private class Column : IGridColumn
        {
            /// <summary>
            /// Shared default used when a member has no ColumnAttribute, so the built-in metadata
            /// keys still return the attribute's default values.
            /// </summary>
            private static readonly ColumnAttribute emptyAttrib = new ColumnAttribute();
            private ColumnExtensionAttribute[] extensions;
            private MemberInfo memberInfo;
            private string name;
            public Column(string name, MemberInfo memberInfo, params ColumnExtensionAttribute[] extensions)
            {
                this.name = name;
                this.memberInfo = memberInfo;
                this.extensions = extensions;
            }
            /// <summary>
            /// Built-in keys are checked first, so an extension attribute with a name such as
            /// "DisplayName" is never reached. Extensions are then checked in array order, and the
            /// first with a matching name wins. An unknown key returns null.
            /// </summary>
            public object GetExtended(string ext)
            {
                switch (ext)
                {
                    case "ValueType": return ValueType;
                    case "DisplayName": return Attr.DisplayName;
                    case "ColumnType": return Attr.ColumnType;
                    case "Alignment": return Attr.Alignment;
                    // A property without a setter is reported read-only even if the attribute does
                    // not say so. Fields are read-only only through the attribute.
                    case "IsReadOnly": return Attr.IsReadOnly || IsReadOnlyValue;
                    case "InitialWidth": return Attr.InitialWidth;
                }
                foreach (ColumnExtensionAttribute attr in extensions)
                {
                    if (attr.Name == ext)
                    {
                        return attr.Value;
                    }
                }
                return null;
            }
            /// <summary>
            /// Returns null for any member that is neither a field nor a property.
            /// </summary>
            public object GetValue(object row)
            {
                if (memberInfo is FieldInfo)
                {
                    return ((FieldInfo)memberInfo).GetValue(row);
                }
                else if (memberInfo is PropertyInfo)
                {
                    return ((PropertyInfo)memberInfo).GetValue(row, null);
                }
                return null;
            }

            /// <summary>
            /// Every input goes through its string form and the value type's TypeConverter. For an
            /// int column, for example, the value "42" or 42 both become the int 42. Conversion or
            /// assignment failures are traced and swallowed, so the member keeps its old value and
            /// the caller gets no signal.
            /// </summary>
            public void SetValue(object row, object value)
            {
                try
                {
                    value = TypeDescriptor.GetConverter(ValueType).ConvertFromString(ObjectHlp2.ToString(value));
                    if (memberInfo is FieldInfo)
                    {
                        ((FieldInfo)memberInfo).SetValue(row, value);
                    }
                    else if (memberInfo is PropertyInfo)
                    {
                        ((PropertyInfo)memberInfo).SetValue(row, value, null);
                    }
                }
                catch (Exception e)
                {
                    TraceHlp2.WriteException(e);
                }
            }

            private ColumnAttribute Attr
            {
                get
                {
                    // Looked up afresh on each access rather than cached.
                    Attribute attr = Attribute.GetCustomAttribute(memberInfo, typeof(ColumnAttribute));
                    if (attr != null) return (ColumnAttribute) attr;
                    return emptyAttrib;
                }
            }
            private bool IsReadOnlyValue
            {
                get
                {
                    PropertyInfo pinfo = memberInfo as PropertyInfo;
                    return (pinfo != null && !pinfo.CanWrite);
                }
            }
            public string Name
            {
                get
                {
                    return name;
                }
            }

            /// <summary>
            /// Null when the member is neither a field nor a property. SetValue then fails inside
            /// its try block and only traces the error.
            /// </summary>
            private Type ValueType
            {
                get
                {
                    FieldInfo finfo = memberInfo as FieldInfo;
                    if (finfo != null) return finfo.FieldType;
                    PropertyInfo pinfo = memberInfo as PropertyInfo;
                    if (pinfo != null) return pinfo.PropertyType;
                    return null;
                }
            }
        }
    }
}
