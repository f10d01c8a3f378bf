/*
 * Finds which table style a DataGrid is using. The source name is DataMember when set, otherwise a
 * DataTable's TableName, otherwise the data source's ToString(). That name is matched against each
 * style's MappingName.
 */
using System.Windows.Forms;
using System.Data;

namespace PrilaNo.Gui
{
    public class DataGridStyles
    {
        public static string GetDataSourceName(DataGrid grid)
        {
            if (!string.IsNullOrEmpty(grid.DataMember)) return grid.DataMember;
            if (grid.DataSource is DataTable) return ((DataTable)grid.DataSource).TableName;
            return grid.DataSource.ToString();
        }
        public static DataGridTableStyle GetGridStyle(DataGrid grid)
        {
            string mappingName = GetDataSourceName(grid);
            foreach (DataGridTableStyle style in grid.TableStyles)
            {
                if (style.MappingName == mappingName)
                {
                    return style;
                }
            }
            // When no style matches, the first table style is used as a fallback.
            return grid.TableStyles[0];
        }

    }



}
