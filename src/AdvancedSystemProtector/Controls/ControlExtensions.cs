using System.Collections.Generic;

namespace System.Windows.Forms
{
    public static class ControlExtensions
    {
        /// <summary>
        /// Runs oCode on the thread that owns oControl and waits for it, so it may be called from a
        /// worker thread; on the owning thread it runs at once.
        /// </summary>
        public static void UIThread(this Control oControl, Action oCode)
        {
            if (oControl.InvokeRequired)
            {
                oControl.Invoke(oCode);
            }
            else
            {
                oCode();
            }
        }

        /// <summary>
        /// Sorts oList in place by the key that oKey picks from each item.
        /// </summary>
        public static void Sort<T, TKey>(List<T> oList, Func<T, TKey> oKey)
        {
            oList.Sort((a, b) => Comparer<TKey>.Default.Compare(oKey(a), oKey(b)));
        }
    }
}
