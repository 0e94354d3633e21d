using System.ComponentModel;
using System.Drawing;
using System.Security.Permissions;
using System.Windows.Forms;
using ScanEngine.Core;

namespace AdvancedSystemProtector.Nags
{
    /// <summary>
    /// Empty window with no controls beyond the designer container.
    /// </summary>
    public class frmShowLog : Form
    {
        #region Form Defintion
        private IContainer components;

        public frmShowLog()
        {
            // Windows Form Designer supported
            this.InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Components are disposed only when called from Dispose(), not from the finalizer. The
            // base call always runs.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Text = "frmShowLog";
        }
        #endregion

        #endregion
    }
}
