/*
 * Provides the cleaning screen: a heading, two text lines and a progress bar laid out at fixed
 * pixel positions. The two lines and the bar are public fields so the main form can write to them
 * directly as the clean goes on. InitControl must run before each clean to reload the heading and
 * clear the earlier text and progress.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ScanEngine.Core;

namespace AdvancedSystemProtector.UserControls
{
    /// <summary>
    /// The cleaning screen (screen 10): what is being cleaned (clblCleanTitle), the item being
    /// cleaned (clblCleanItem) and a progress bar, filled by frmMain while the clean worker runs.
    /// </summary>
    public class ucCleaner : UserControl
    {
        /// <summary>
        /// A progress bar whose position can also be set as Position.
        /// </summary>
        public class CleanProgressBar : ProgressBar
        {
            public int Position
            {
                // Position reads and writes Value directly, so it keeps Value's range check.
                // Setting it outside Minimum to Maximum throws ArgumentOutOfRangeException.
                get { return Value; }
                set { Value = value; }
            }
        }

        public ucCleaner()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Loads the heading and puts the labels and the bar back to the start of a clean.
        /// </summary>
        public void InitControl()
        {
            clblHeader.Text = cResourceManager.LoadString("Btn_Home_CleanSpywares");
            clblCleanTitle.Text = string.Empty;
            clblCleanItem.Text = string.Empty;
            // Maximum is set before Position. A bar left with a lower Maximum would still accept
            // 0, but later writes up to 100 depend on this value.
            prgBarClean.Maximum = 100;
            prgBarClean.Position = 0;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.clblHeader = new System.Windows.Forms.cLabel();
            this.clblCleanTitle = new System.Windows.Forms.cLabel();
            this.clblCleanItem = new System.Windows.Forms.cLabel();
            this.prgBarClean = new AdvancedSystemProtector.UserControls.ucCleaner.CleanProgressBar();
            this.SuspendLayout();
            // 
            // clblHeader
            // 
            this.clblHeader.Font = new System.Drawing.Font("Segoe UI", 20F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.clblHeader.Location = new System.Drawing.Point(40, 100);
            this.clblHeader.Name = "clblHeader";
            this.clblHeader.Size = new System.Drawing.Size(678, 32);
            this.clblHeader.TabIndex = 0;
            // 
            // clblCleanTitle
            // 
            this.clblCleanTitle.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.clblCleanTitle.Location = new System.Drawing.Point(40, 150);
            this.clblCleanTitle.Name = "clblCleanTitle";
            this.clblCleanTitle.Size = new System.Drawing.Size(678, 24);
            this.clblCleanTitle.TabIndex = 1;
            // 
            // prgBarClean
            // 
            this.prgBarClean.Location = new System.Drawing.Point(40, 185);
            this.prgBarClean.Name = "prgBarClean";
            this.prgBarClean.Size = new System.Drawing.Size(678, 22);
            this.prgBarClean.Step = 10;
            this.prgBarClean.TabIndex = 2;
            // 
            // clblCleanItem
            // 
            this.clblCleanItem.AutoEllipsis = true;
            this.clblCleanItem.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.clblCleanItem.Location = new System.Drawing.Point(40, 215);
            this.clblCleanItem.Name = "clblCleanItem";
            this.clblCleanItem.Size = new System.Drawing.Size(678, 40);
            this.clblCleanItem.TabIndex = 3;
            // 
            // ucCleaner
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.clblHeader);
            this.Controls.Add(this.clblCleanTitle);
            this.Controls.Add(this.prgBarClean);
            this.Controls.Add(this.clblCleanItem);
            this.Name = "ucCleaner";
            this.Size = new System.Drawing.Size(758, 436);
            this.ResumeLayout(false);
        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.cLabel clblHeader;
        public System.Windows.Forms.cLabel clblCleanTitle;
        public System.Windows.Forms.cLabel clblCleanItem;
        public AdvancedSystemProtector.UserControls.ucCleaner.CleanProgressBar prgBarClean;
    }
}
