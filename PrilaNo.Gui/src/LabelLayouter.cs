/*
 * Owns a single label. It measures the label's height from its text and font at a given width,
 * then places it vertically centred in a rectangle.
 */
using System.Drawing;
using System.Windows.Forms;

namespace PrilaNo.Gui
{
	public class LabelLayouter
	{
		private Label label = new Label();

		public LabelLayouter(string caption)
		{
			label.Text = caption;
		}

		public int CalculateHeigth(int width)
		{
			return CalculateLabelSize(label, width).Height;
		}
		Size CalculateLabelSize(Label label, int labelWidth)
		{
			Size s;
			using(Graphics grph = label.CreateGraphics())
				s = grph.MeasureString(label.Text, label.Font, labelWidth).ToSize();
			return s;
		}
		public void Layout(Rectangle rectangle)
		{
			int controlHeight = CalculateHeigth(rectangle.Width);

			// Example: a rectangle 40 high at Y 10, with text measured 20 high, puts the label at
			// Y 10 + (40 - 20) / 2 = 20.
			label.Location = new Point(rectangle.Location.X, rectangle.Location.Y + (rectangle.Height - controlHeight) / 2);
			label.Size = new Size(rectangle.Width, controlHeight);
		}

		public Control[] Controls
		{
			get
			{
				return new Control[]{label};
			}
		}
	}
}
