namespace System.Windows.Forms
{
    /// <summary>
    /// The add-on manager's tree: a TreeView that the form draws itself (DrawMode, DrawNode).
    /// </summary>
    public class cTreeView : TreeView
    {
    }
}
