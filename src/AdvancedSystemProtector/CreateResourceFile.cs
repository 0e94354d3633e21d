/*
 * Scans the folder tree named in txtScanLocation for files matching the patterns ascii, policy,
 * coco, unicode and mime, in that order, and fills the rich text box with one tab-separated line
 * per file and a blank line after each group. CreateFile resets the shared BasePath and lstTemp
 * before each scan. addToStringBuilder then uses both to give each listed name a unique form and
 * to cut each full path to a relative, forward-slash path. A message box finally shows how many
 * distinct names the scan recorded.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
namespace AdvancedSystemProtector
{
    public class CreateResourceFile : Form
    {
        /// <summary>
        /// Holds the prefix cut from each found path; it is read from txtRedundantLocation, without a
        /// trailing backslash, on every click.
        /// </summary>
        string BasePath;
        /// <summary>
        /// Lower-cased names already written during the current scan, checked to detect repeats and
        /// renumber them.
        /// </summary>
        List<string> lstTemp;

        private System.ComponentModel.IContainer components = null;
        private Button btnCreateFile;
        private TextBox txtScanLocation;
        private TextBox txtRedundantLocation;
        private Label label1;
        private Label label2;
        private RichTextBox richTextBox1;
        private PictureBox pictureBox1;
        private PictureBox pictureBox2;
        private Button btnBrowseRedundantLocation;
        private CustomPanel customPanel1;

        public CreateResourceFile()
        {
            InitializeComponent();

            BasePath = String.Empty;
            lstTemp = new List<string>();
        }
        private void CreateFile(object sender, EventArgs e)
        {
            string iPath = txtScanLocation.Text;
            // Trimming the trailing backslash lets addToStringBuilder skip exactly one separator
            // after the prefix.
            BasePath = txtRedundantLocation.Text.TrimEnd('\\');
            lstTemp.Clear();

            StringBuilder sb = new StringBuilder();

            // If the folder does not exist, the text box keeps its earlier content and no message
            // box is shown.
            if (Directory.Exists(iPath))
            {
                foreach (var file in Directory.GetFiles(iPath, "ascii", SearchOption.AllDirectories))
                {
                    addToStringBuilder(ref sb, file);
                }
                sb.AppendLine();

                foreach (var file in Directory.GetFiles(iPath, "policy", SearchOption.AllDirectories))
                {
                    addToStringBuilder(ref sb, file);
                }
                sb.AppendLine();

                foreach (var file in Directory.GetFiles(iPath, "coco", SearchOption.AllDirectories))
                {
                    addToStringBuilder(ref sb, file);
                }
                sb.AppendLine();

                foreach (var file in Directory.GetFiles(iPath, "unicode", SearchOption.AllDirectories))
                {
                    addToStringBuilder(ref sb, file);
                }
                sb.AppendLine();

                foreach (var file in Directory.GetFiles(iPath, "mime", SearchOption.AllDirectories))
                {
                    addToStringBuilder(ref sb, file);
                }
                sb.AppendLine();

                richTextBox1.Text = sb.ToString();
                // lstTemp is cleared on each click, so this count covers names recorded in this
                // run only.
                var z = lstTemp.Distinct().Count();
                MessageBoxEx.Show(z.ToString());
            }
        }

        public void addToStringBuilder(ref StringBuilder sResult, string sFile)
        {
            // Takes the text after the last backslash. With no backslash, LastIndexOf gives -1, so
            // the whole string is kept.
            string FileName = sFile.Substring(sFile.LastIndexOf(@"\") + 1).ToLower();

            int i = 0;
            // Each retry builds on the current name. For a third "ascii", "ascii" is taken,
            // "ascii1" is also taken, and the result is "ascii12". For "a.txt" the first retry
            // gives "a1.txt".
            if (lstTemp.Contains(FileName))
            {
                do
                {
                    i++;
                    FileName = Path.GetFileNameWithoutExtension(FileName) + i + Path.GetExtension(FileName);
                } while (lstTemp.Contains(FileName));
            }
            lstTemp.Add(FileName);

            // Cuts BasePath plus one separator character and turns backslashes into forward
            // slashes. With BasePath "C:\res", the file "C:\res\x\ascii" gives "x/ascii". An empty
            // BasePath, or one the path does not hold, cuts nothing.
            int nBase = BasePath.Length == 0 ? -1 : sFile.IndexOf(BasePath);
            string sIPPath = (nBase < 0 ? sFile : sFile.Substring(nBase + BasePath.Length + 1)).Replace(@"\", @"/");
            // Uses the original last path segment rather than the renumbered name, so "x/ascii"
            // gives "ASCII" even when the name column holds "ascii1".
            string exeType = sIPPath.Substring(sIPPath.LastIndexOf(@"/") + 1).ToUpper();
            // The third column is the untrimmed txtRedundantLocation text, not BasePath. Each line
            // ends with a tab.
            sResult.AppendLine(FileName + "\t" + exeType + "\t" + txtRedundantLocation.Text + "\t" + sIPPath + "\t");
        }

        private void BrowseRedundantLocation(object sender, EventArgs e)
        {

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
            this.btnCreateFile = new Button();
            this.txtScanLocation = new TextBox();
            this.txtRedundantLocation = new TextBox();
            this.label1 = new Label();
            this.label2 = new Label();
            this.richTextBox1 = new RichTextBox();
            this.pictureBox1 = new PictureBox();
            this.btnBrowseRedundantLocation = new Button();
            this.customPanel1 = new CustomPanel();
            this.pictureBox2 = new PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.customPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.SuspendLayout();
            // 
            // btnCreateFile
            // 
            this.btnCreateFile.Location = new Point(291, 103);
            this.btnCreateFile.Name = "btnCreateFile";
            this.btnCreateFile.Size = new Size(75, 23);
            this.btnCreateFile.TabIndex = 0;
            this.btnCreateFile.Text = "button1";
            this.btnCreateFile.UseVisualStyleBackColor = true;
            this.btnCreateFile.Click += new EventHandler(this.CreateFile);
            // 
            // txtScanLocation
            // 
            this.txtScanLocation.Location = new Point(90, 43);
            this.txtScanLocation.Name = "txtScanLocation";
            this.txtScanLocation.Size = new Size(201, 20);
            this.txtScanLocation.TabIndex = 1;
            // 
            // txtRedundantLocation
            // 
            this.txtRedundantLocation.Location = new Point(90, 69);
            this.txtRedundantLocation.Name = "txtRedundantLocation";
            this.txtRedundantLocation.Size = new Size(201, 20);
            this.txtRedundantLocation.TabIndex = 2;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(35, 46);
            this.label1.Name = "label1";
            this.label1.Size = new Size(35, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "label1";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(35, 76);
            this.label2.Name = "label2";
            this.label2.Size = new Size(35, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "label2";
            // 
            // richTextBox1
            // 
            this.richTextBox1.Location = new Point(12, 241);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.Size = new Size(899, 323);
            this.richTextBox1.TabIndex = 5;
            this.richTextBox1.Text = "";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = AdvancedSystemProtector.Properties.Resources.openwithicon;
            this.pictureBox1.Location = new Point(242, 143);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(49, 60);
            this.pictureBox1.TabIndex = 6;
            this.pictureBox1.TabStop = false;
            // 
            // btnBrowseRedundantLocation
            // 
            this.btnBrowseRedundantLocation.Location = new Point(291, 12);
            this.btnBrowseRedundantLocation.Name = "btnBrowseRedundantLocation";
            this.btnBrowseRedundantLocation.Size = new Size(75, 23);
            this.btnBrowseRedundantLocation.TabIndex = 8;
            this.btnBrowseRedundantLocation.Text = "button2";
            this.btnBrowseRedundantLocation.UseVisualStyleBackColor = true;
            this.btnBrowseRedundantLocation.Click += new EventHandler(this.BrowseRedundantLocation);
            // 
            // customPanel1
            // 
            this.customPanel1.BackColor = Color.FromArgb(255, 224, 192);
            this.customPanel1.Controls.Add(this.pictureBox2);
            this.customPanel1.Location = new Point(381, 12);
            this.customPanel1.Name = "customPanel1";
            this.customPanel1.Size = new Size(495, 77);
            this.customPanel1.TabIndex = 9;
            // 
            // pictureBox2
            // 
            this.pictureBox2.BackColor = Color.Gray;
            this.pictureBox2.Location = new Point(7, 14);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new Size(469, 229);
            this.pictureBox2.TabIndex = 7;
            this.pictureBox2.TabStop = false;
            // 
            // CreateResourceFile
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(923, 576);
            this.Controls.Add(this.customPanel1);
            this.Controls.Add(this.btnBrowseRedundantLocation);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.richTextBox1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtRedundantLocation);
            this.Controls.Add(this.txtScanLocation);
            this.Controls.Add(this.btnCreateFile);
            this.Name = "CreateResourceFile";
            this.Text = "CreateResourceFile";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.customPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
