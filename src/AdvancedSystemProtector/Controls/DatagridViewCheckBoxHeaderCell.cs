using System.Collections.Generic;
using System.Windows.Forms;

namespace AdvancedSystemProtector
{
    /// <summary>
    /// The header cell of a grid's check-box column. A click on it flips its box; the grid's
    /// ColumnHeaderMouseClick handler, raised after that, reads IsChecked() and checks or unchecks
    /// every row to match. It also keeps the screen's count of checked rows and the map of selected
    /// row indices.
    /// </summary>
    public class DatagridViewCheckBoxHeaderCell : DataGridViewColumnHeaderCell
    {
        private bool m_bChecked;
        private int m_nCheckedCount;
        private readonly Dictionary<int, string> m_dSelectedRows = new Dictionary<int, string>();

        public void SetChecked(bool bChecked)
        {
            m_bChecked = bChecked;
        }

        public bool IsChecked()
        {
            return m_bChecked;
        }

        public Dictionary<int, string> SelectedRows()
        {
            return m_dSelectedRows;
        }

        public void SetCheckedCount(int nCount)
        {
            m_nCheckedCount = nCount;
        }

        public int GetCheckedCount()
        {
            return m_nCheckedCount;
        }

        protected override void OnMouseClick(DataGridViewCellMouseEventArgs e)
        {
            m_bChecked = !m_bChecked;
            base.OnMouseClick(e);
        }
    }
}
