/*
 * Attribute naming the image and toolbar button style for a tool. A single-argument use defaults
 * the style to a push button.
 */
using System;
using System.Windows.Forms;

namespace PrilaNo.Gui
{
    public class ToolAttribute : Attribute
    {
        string imageName;
        ToolBarButtonStyle style;

        public ToolAttribute(string imageName) : this(imageName, ToolBarButtonStyle.PushButton)
        {
        }

        public ToolAttribute(string imageName, ToolBarButtonStyle style)
        {
            this.imageName = imageName;
            this.style = style;
        }

        public string ImageName
        {
            get { return imageName; }
        }

        public ToolBarButtonStyle Style
        {
            get { return style; }
        }
    }
}
