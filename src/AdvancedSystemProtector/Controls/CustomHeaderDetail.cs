using System.Collections.Generic;

namespace AdvancedSystemProtector
{
    /// <summary>
    /// The quarantine screen's check-box header cell: the same cell as
    /// DatagridViewCheckBoxHeaderCell, under the names that screen calls.
    /// </summary>
    public class CustomHeaderDetail : DatagridViewCheckBoxHeaderCell
    {
        public void SetCheckBoxState(bool bChecked)
        {
            SetChecked(bChecked);
        }

        public bool GetCheckBoxState()
        {
            return IsChecked();
        }

        public Dictionary<int, string> GetSelectedIndex()
        {
            return SelectedRows();
        }

        public void SetCheckCount(int nCount)
        {
            SetCheckedCount(nCount);
        }

        public int GetCheckCount()
        {
            return GetCheckedCount();
        }
    }
}
