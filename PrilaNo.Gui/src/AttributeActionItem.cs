/*
 * Turns an object's public methods that carry [Browsable(true)] into action items. GetActions
 * scans the object's type by reflection and wraps each marked method together with its target
 * object. Execute later calls that method on the stored object.
 */
using System;
using System.Reflection;
using System.ComponentModel;

namespace PrilaNo.Gui
{
    /// <summary>
    /// Элемент действия, привязанный к методу
    /// </summary>
    public class AttributeActionItem : IActiveActionItem
    {
        object item;
        MethodInfo method;

        public AttributeActionItem(MethodInfo method, object item)
        {
            this.method = method;
            this.item = item;
        }
        
        #region IActionItem Members

        public string Caption
        {
            get { return method.Name; }
        }

        public bool IsEnabled
        {
            get { return true; }
        }

        public void Execute(object sender, EventArgs e)
        {
            // Passes an empty argument array, so only parameterless methods run; a method with
            // parameters makes Invoke throw.
            method.Invoke(item, new object[] { });
        }
        #endregion

        public static IActionItems GetActions(object item)
        {
            ActionItems result = new ActionItems();

            // A null item yields an empty collection rather than an error.
            if (item != null)
            {
                foreach (MethodInfo method in item.GetType().GetMethods())
                {
                    BrowsableAttribute attribute = Attribute.GetCustomAttribute(method, typeof(BrowsableAttribute)) as BrowsableAttribute;

                    // Methods without the attribute, or marked [Browsable(false)], are skipped.
                    if (attribute != null && attribute.Browsable == true) // если есть атрибут
                    {
                        result.Add(new AttributeActionItem(method, item));
                    }
                }
            }
            return result;
        }
        #region IActionItem Members


        public string Name
        {
            get { return method.Name; }
        }

        #endregion
    }
}
