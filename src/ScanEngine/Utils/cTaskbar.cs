using System;
using System.Drawing;
using System.Windows.Forms;

namespace ScanEngine.Utils
{
    /// <summary>
    /// Where the taskbar sits on the primary screen, worked out from the part of the screen
    /// outside its working area. Position is Unknown and Bounds empty when no edge is taken.
    /// </summary>
    public class cTaskbar
    {
        public enum TaskbarPosition
        {
            Unknown,
            Left,
            Top,
            Right,
            Bottom
        }

        public TaskbarPosition Position { get; private set; }
        public Rectangle Bounds { get; private set; }

        public cTaskbar()
        {
            Rectangle oScreen = Screen.PrimaryScreen.Bounds;
            Rectangle oWork = Screen.PrimaryScreen.WorkingArea;
            Position = TaskbarPosition.Unknown;
            Bounds = Rectangle.Empty;
            if (oWork.Top > oScreen.Top)
            {
                Position = TaskbarPosition.Top;
                Bounds = new Rectangle(oScreen.Left, oScreen.Top, oScreen.Width, oWork.Top - oScreen.Top);
            }
            else if (oWork.Bottom < oScreen.Bottom)
            {
                Position = TaskbarPosition.Bottom;
                Bounds = new Rectangle(oScreen.Left, oWork.Bottom, oScreen.Width, oScreen.Bottom - oWork.Bottom);
            }
            else if (oWork.Left > oScreen.Left)
            {
                Position = TaskbarPosition.Left;
                Bounds = new Rectangle(oScreen.Left, oScreen.Top, oWork.Left - oScreen.Left, oScreen.Height);
            }
            else if (oWork.Right < oScreen.Right)
            {
                Position = TaskbarPosition.Right;
                Bounds = new Rectangle(oWork.Right, oScreen.Top, oScreen.Right - oWork.Right, oScreen.Height);
            }
        }
    }
}
