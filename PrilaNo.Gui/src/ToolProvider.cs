/*
 * Turns a collection of tool items into toolbar buttons. Each button copies the item's style,
 * caption as tooltip, enabled state and an image index looked up by image name, and stores the
 * item in its Tag. The static click handler uses that Tag to run the item.
 */
using System.Collections;
using System.Windows.Forms;
namespace PrilaNo.Gui
{
	public class ToolProvider
	{
		INamedImages namedImages;
		IToolItems toolItems;

		public ToolProvider(IToolItems toolItems, INamedImages namedImages)
		{
			this.toolItems = toolItems;
			this.namedImages = namedImages;
		}
		public ToolBarButton[] ToolBarButtons
		{
			get
			{
				ArrayList buttons = new ArrayList();
				foreach(IToolItem item in toolItems)
				{
					ToolBarButton toolButton = new ToolBarButton();
					toolButton.Style = item.Style;
					toolButton.ToolTipText = item.Caption;
					toolButton.Enabled = item.IsEnabled;
					toolButton.ImageIndex = namedImages.FindIndexByName(item.ImageName);
					toolButton.Tag = item;
					buttons.Add(toolButton);
				}
				// The buttons are rebuilt from the items on every read.
				return (ToolBarButton[])buttons.ToArray(typeof(ToolBarButton));
			}
		}
		
		public static void ToolBarButtonClick(ToolBarButtonClickEventArgs e)
		{
			// Buttons whose Tag is not a tool item are ignored.
			if (e.Button.Tag is IToolItem)
				((IToolItem)e.Button.Tag).Execute();
		}
	}
}
