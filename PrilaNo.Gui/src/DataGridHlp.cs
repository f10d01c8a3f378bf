/*
 * Reads and clears one internal state flag of a DataGrid by calling Control's non-public GetState
 * and SetState through reflection. Repair clears the same flag that IsFailed reads.
 */
using System.Reflection;
using System.Resources;
using System.Windows.Forms;

namespace PrilaNo.Gui
{
	public class DataGridHlp
	{
		public static bool IsFailed(DataGrid grid)
		{
			return (bool)typeof(Control).GetMethod("GetState", (BindingFlags.Instance|BindingFlags.NonPublic)).Invoke(grid, new object[]{0x400000});
		}
		public static void Repair(DataGrid grid)
		{
			typeof(Control).GetMethod("SetState", (BindingFlags.Instance | BindingFlags.NonPublic)
				).Invoke(grid, new object[] {0x400000, false }
						);
		}
	}
}
