using System.Windows.Forms;

namespace AdvancedSystemProtector
{
    /// <summary>
    /// The start-up list's status column: every cell is a DataGridViewStartupButtonCell.
    /// </summary>
    public class DataGridViewStartupButtonColumn : DataGridViewColumn
    {
        public DataGridViewStartupButtonColumn()
            : base(new DataGridViewStartupButtonCell())
        {
        }
    }
}
