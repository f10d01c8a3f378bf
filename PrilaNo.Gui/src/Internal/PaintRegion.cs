/*
 * Computes the layout rectangles inside a PropertyBox, all derived from the box font's height. An
 * optional editor button sits at the right and an output area fills the rest. That area splits
 * into an optional paint-value swatch on the left and the string text after it. With a 14 px font,
 * a 24 px high and 200 px wide box, and a button: UsefulHeight 20, offset 2, button (180,2,20,20),
 * output (3,4,175,15), swatch width 25, string x 32 and width 146.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;

namespace PrilaNo.Gui.Internal
{
    public class PaintRegion
    {
        private PropertyBox box;

        public PaintRegion(PropertyBox box)
        {
            this.box = box;
        }

        /// <summary>
        /// Vertical offset that centres a UsefulHeight strip in the box, clamped at 0 when the box
        /// is shorter than the strip.
        /// </summary>
        private int HeightDisp
        {
            get
            {
                int delta = (box.Height - UsefulHeight) / 2;
                if (delta < 0) delta = 0;
                return delta;
            }
        }

        /// <summary>
        /// Asks the editor's style with the box as context. RegionForButton instead uses the
        /// context-free overload and also requires an editor service.
        /// </summary>
        public bool IsDropDownValue
        {
            get
            {
                return box.TypeEditor != null
                    && box.TypeEditor.GetEditStyle(box) != UITypeEditorEditStyle.None;
            }
        }

        public bool IsPaintValue
        {
            get
            {
                return box.TypeEditor != null && box.TypeEditor.GetPaintValueSupported(box);
            }
        }

        public bool IsStringValue
        {
            get
            {
                PropertyDescriptor descr = box.PropertyDescriptor;
                return (descr != null) && (descr.Converter != null) && descr.Converter.CanConvertTo(typeof(String));
            }
        }

        /// <summary>
        /// A square of side UsefulHeight at the right edge, or an empty rectangle when there is no
        /// button. The zero width lets the other regions use the full width.
        /// </summary>
        public Rectangle RegionForButton
        {
            get
            {
                if (box.TypeEditor != null
                    && box.TypeEditor.GetEditStyle() != UITypeEditorEditStyle.None
                    && box.EditorService != null)
                {
                    int height = this.UsefulHeight;
                    return new Rectangle(box.Width - height, this.HeightDisp, height, height);
                }
                return new Rectangle (0, 0, 0, 0);
            }
        }

        /// <summary>
        /// Starts 3 px in and 2 px below the centred strip. Its width leaves room for the button
        /// plus 5 px.
        /// </summary>
        public Rectangle RegionForOutValue
        {
            get
            {
                Point pnt = new Point (3, this.HeightDisp + 2);
                return new Rectangle(pnt, new System.Drawing.Size (box.Width - this.RegionForButton.Width - 5, this.UsefulHeight - 5));
            }
        }

        public Rectangle RegionForPaintValue
        {
            get
            {
                if (this.IsPaintValue)
                {
                    Rectangle r = RegionForOutValue;
                    // The swatch is 1.7 times as wide as it is high: height 15 gives width 25
                    // after truncation.
                    return new Rectangle(r.X, this.RegionForOutValue.Y, (int)(this.RegionForOutValue.Height * 1.7), this.RegionForOutValue.Height);
                }
                return new Rectangle(0, 0, 0, 0);
            }
        }

        public Rectangle RegionForStringValue
        {
            get
            {
                // The 4 px gap separates the swatch from the text. Without a swatch, both the gap
                // and the swatch width are 0 and the text takes the whole output area.
                int gap = 0;
                if (this.IsPaintValue)
                {
                    gap = 4;
                }
                Rectangle r = this.RegionForOutValue;
                return new Rectangle(r.X + this.RegionForPaintValue.Width + gap, this.RegionForOutValue.Y, this.RegionForOutValue.Width - this.RegionForPaintValue.Width - gap, this.RegionForOutValue.Height);
            }
        }

        private int UsefulHeight
        {
            get
            {
                // Font height plus 6 px of padding; all other regions scale from this value.
                return (int)box.Font.GetHeight() + 6;
            }
        }


    }
}
