/*
 * A settings panel built as a tabbed user control. Its constructor creates the declared controls
 * and wires the events of an owned cUpdator into this control's handlers, so any update run
 * through oUpdator reports its start, progress, install step and completion here. InitControl must
 * run once the control sits in its parent form: it binds that parent as frmMain, resizes the tab
 * button fonts, and then calls LoadStrings, SetContextMenuColor, RefillExclusionList,
 * LoadGeneralSettings, the visibility handler and SetInternetSettingsTab, in that order.
 */
using System.Windows.Forms;
using Microsoft.Win32;
using System.Collections.Generic;

using ScanEngine.Utils;
using System.Security.Permissions;
using ScanEngine.Data;
using ScanEngine.Updator;
using System.Runtime.InteropServices;

namespace AdvancedSystemProtector.UserControls
{
    [ComVisibleAttribute(true), PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    public partial class ucSettings : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// These helper objects are created once per control instance, when the control is
        /// constructed.
        /// </summary>
        CUtils pUtils = new CUtils();
        cSQliteFunction pSQliteFunction = new cSQliteFunction();
        bool pblisInitialized = false;

        /// <summary>
        /// The updater is public, but the event subscriptions are made only in the constructor. If
        /// another cUpdator were assigned here, it would have none of these handlers attached.
        /// </summary>
        public cUpdator oUpdator = new cUpdator();
        frmMain ofrmMain;
        /// <summary>
        /// These flags are static, so every ucSettings instance shares them, and other classes can
        /// read or set them without a reference to a particular control.
        /// </summary>
        public static bool bUpdateSchedule;
        public static bool bUpdateStartupSchedule;
        /// <summary>
        /// Holds string-to-integer pairs and starts empty for each new instance.
        /// </summary>
        private List<KeyValuePair<string, int>> cScanDrives = new List<KeyValuePair<string, int>>();
        /// <summary>
        /// Setting this property only stores the value in _ShowUpateMSG, which starts as false.
        /// Setting it has no other side effects.
        /// </summary>
        public bool ShowUpateMSG
        {
            set { _ShowUpateMSG = value; }
            get { return _ShowUpateMSG; }
        }

        /// <summary>
        /// This is a plain wrapper over _StartScanAfterUpdate, which defaults to false. Assigning
        /// to it triggers nothing.
        /// </summary>
        public bool StartScanAfterUpdate
        {
            set { _StartScanAfterUpdate = value; }
            get { return _StartScanAfterUpdate; }
        }

        private bool _ShowUpateMSG = false;
        private bool _StartScanAfterUpdate = false;
        private bool _IsBusy = false;

        /// <summary>
        /// Starts as string.Empty rather than null, so code reading the title before it is assigned
        /// gets an empty string instead of a null reference.
        /// </summary>
        private string _MessageTitle = string.Empty;

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// This tab control and the cMultiResTabButton and cMultiResButton fields below are public,
        /// so code outside this class can reach them directly. The remaining controls stay private.
        /// </summary>
        public System.Windows.Forms.cTab cTabMainSettings;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private CustomPanel customPanel1;
        private System.Windows.Forms.cOptionButton cOptionButton1;
        private System.Windows.Forms.cOptionButton cOptionButton2;
        private System.Windows.Forms.cLabel cLabel1;
        private System.Windows.Forms.cLabel cLabel2;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.CheckBox checkBox2;
        private System.Windows.Forms.CheckBox checkBox3;
        private System.Windows.Forms.CheckBox checkBox4;
        private System.Windows.Forms.CheckBox checkBox5;
        private System.Windows.Forms.CheckBox checkBox6;
        private System.Windows.Forms.CheckBox checkBox7;
        private System.Windows.Forms.DateTimePicker dateTimePicker1;
        private System.Windows.Forms.DateTimePicker dateTimePicker2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.RadioButton radioButton1;
        private System.Windows.Forms.RadioButton radioButton2;
        private System.Windows.Forms.RadioButton radioButton3;
        private System.Windows.Forms.RadioButton radioButton4;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.cCheckBox cCheckBox1;
        private CustomPanel customPanel2;
        private System.Windows.Forms.TabPage tabPage4;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.CheckBox checkBox8;
        private System.Windows.Forms.CheckBox checkBox9;
        private System.Windows.Forms.CheckBox checkBox10;
        private System.Windows.Forms.CheckBox checkBox11;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.RadioButton radioButton5;
        private System.Windows.Forms.RadioButton radioButton6;
        private System.Windows.Forms.cLabel cLabel3;
        private CustomPanel customPanel3;
        private CustomPanel customPanel4;
        private System.Windows.Forms.TabPage tabPage5;
        private CustomPanel customPanel5;
        private CustomPanel customPanel6;
        private System.Windows.Forms.cLabel cLabel4;
        private CustomPanel customPanel7;
        private System.Windows.Forms.cLabel cLabel5;
        private CustomPanel customPanel8;
        private System.Windows.Forms.cLabel cLabel6;
        private CustomPanel customPanel9;
        private System.Windows.Forms.cLabel cLabel7;
        public System.Windows.Forms.cMultiResTabButton cTabCustomScan;
        public System.Windows.Forms.cMultiResTabButton cTabIgnorelist;
        public System.Windows.Forms.cMultiResTabButton cTabSchedule;
        public System.Windows.Forms.cMultiResTabButton cTabGenSettings;
        public System.Windows.Forms.cMultiResTabButton cTabUpdateSettings;
        public System.Windows.Forms.cMultiResButton cBtnExcAddFile;
        public System.Windows.Forms.cMultiResButton cBtnExcDelete;
        private System.Windows.Forms.cMultiResButton cMultiResButton1;
        private System.Windows.Forms.cMultiResButton cMultiResButton2;
        private System.Windows.Forms.cMultiResButton cMultiResButton3;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.cMultiResButton cMultiResButton4;
        private CustomPanel customPanel10;
        private System.Windows.Forms.cMultiResButton cMultiResButton5;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.cCheckBox cCheckBox2;
        private CustomPanel customPanel11;
        private System.Windows.Forms.cLabel cLabel8;
        private CustomPanel customPanel12;
        private System.Windows.Forms.cLabel cLabel9;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.PictureBox pictureBox3;
        private System.Windows.Forms.ComboBox comboBox1;
        private System.Windows.Forms.ComboBox comboBox2;
        private System.Windows.Forms.cCheckBox cCheckBox3;
        private System.Windows.Forms.cCheckBox cCheckBox4;
        private System.Windows.Forms.PictureBox pictureBox4;
        private System.Windows.Forms.CheckedListBox checkedListBox1;
        private System.Windows.Forms.cMultiResButton cMultiResButton6;
        private System.ComponentModel.BackgroundWorker backgroundWorker1;
        private CustomPanel customPanel13;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.cLabel cLabel10;
        private System.Windows.Forms.cLabel cLabel11;
        private System.Windows.Forms.ProgressBar progressBar2;
        private System.Windows.Forms.cLabel cLabel12;
        private System.Windows.Forms.TabPage tabPage6;
        private CustomPanel customPanel14;
        private System.Windows.Forms.cMultiResButton cMultiResButton7;
        private CustomPanel customPanel15;
        private System.Windows.Forms.cLabel cLabel13;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.PictureBox pictureBox5;
        private System.Windows.Forms.cLabel cLabel14;
        private System.Windows.Forms.cLabel cLabel15;
        private System.Windows.Forms.PictureBox pictureBox6;
        private System.Windows.Forms.PictureBox pictureBox7;
        private System.Windows.Forms.cLabel cLabel16;
        private System.Windows.Forms.cLabel cLabel17;
        private System.Windows.Forms.cLabel cLabel18;
        private System.Windows.Forms.GroupBox groupBox6;
        private System.Windows.Forms.RadioButton radioButton7;
        private System.Windows.Forms.RadioButton radioButton8;
        private System.Windows.Forms.cLabel cLabel19;
        private System.Windows.Forms.cLabel cLabel20;
        private System.Windows.Forms.cLabel cLabel21;
        private System.Windows.Forms.cLabel cLabel22;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.TextBox textBox2;
        private System.Windows.Forms.TextBox textBox3;
        private System.Windows.Forms.TextBox textBox4;
        private System.Windows.Forms.cCheckBox cCheckBox5;
        private CustomPanel customPanel16;
        private System.Windows.Forms.RadioButton radioButton9;
        private CustomPanel customPanel17;
        private System.Windows.Forms.CheckedListBox checkedListBox2;
        private System.Windows.Forms.cMultiResButton cMultiResButton8;
        private System.Windows.Forms.cMultiResButton cMultiResButton9;
        private System.Windows.Forms.cMultiResButton cMultiResButton10;
        private CustomPanel customPanel18;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private System.Windows.Forms.RadioButton radioButton10;
        private System.Windows.Forms.RadioButton radioButton11;
        private System.Windows.Forms.RadioButton radioButton12;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel5;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel6;
        private System.Windows.Forms.cOptionButton cOptionButton3;
        private System.Windows.Forms.cOptionButton cOptionButton4;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel7;
        private System.Windows.Forms.cLabel cLabel23;
        private System.Windows.Forms.TextBox textBox5;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel8;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel9;
        private System.Windows.Forms.cOptionButton cOptionButton5;
        private System.Windows.Forms.cOptionButton cOptionButton6;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel10;
        private System.Windows.Forms.RadioButton radioButton13;
        private System.Windows.Forms.RadioButton radioButton14;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel11;
        private System.Windows.Forms.CheckBox checkBox12;
        private System.Windows.Forms.cCheckBox cCheckBox6;
        private System.Windows.Forms.cCheckBox cCheckBox7;
        private System.Windows.Forms.cCheckBox cCheckBox8;
        private System.Windows.Forms.GroupBox groupBox7;

        /// <summary>
        /// Construction does not need a parent form; anything that depends on frmMain is deferred
        /// to InitControl.
        /// </summary>
        public ucSettings()
        {
            InitializeComponent();

            // Each handler is added once per instance, here in the constructor. Calling the
            // constructor logic again is not possible, so the handlers never stack on the same
            // updater.
            oUpdator.oShowUpdateFinishedEvent += new ScanEngine.Updator.cUpdator.delUpdateFinished(_UpdateCompleted);
            oUpdator.oShowUpdateInitializedEvent += new ScanEngine.Updator.cUpdator.delUpdateInitalized(_DownloadFilesStatusInit);
            oUpdator.oShowUpdateProgress += new ScanEngine.Updator.cUpdator.delUpdateProgress(_UpdateDownloadProgress);
            oUpdator.oShowUpdateTotalInitializedEvent += new ScanEngine.Updator.cUpdator.delUpdateTotalInitialized(_UpdateProgress);
            oUpdator.oShowUpdateTotalProgress += new ScanEngine.Updator.cUpdator.delUpdateTotalProgress(_InitUpdateUi);
            // The install status event, raised when installing begins, switches the panel to the
            // install step.
            oUpdator.oShowUpdateInstallEvent += new ScanEngine.Updator.cUpdator.delUpdateInstallStatus(_InomeUpdateFilesUI);
        }

        /// <summary>
        /// Safe to call more than once in the sense that ofrmMain is assigned only while it is
        /// still null. Every other step, including refilling the exclusion list and reloading
        /// settings, reruns on each call.
        /// </summary>
        public void InitControl()
        {
            // The null check means the parent is captured only once. A later change of Parent does
            // not update ofrmMain.
            if (ofrmMain == null)
            {
                // This is a direct cast, so placing the control in any container other than
                // frmMain throws InvalidCastException here. If there is no parent yet, the cast
                // yields null, and the next call tries again.
                ofrmMain = (frmMain)this.Parent; 
            }
            // The collection is copied to a local because C# cannot pass a property by ref, and
            // ResetFontSizeForTabControl takes its argument by ref.
            Control.ControlCollection oControls = this.Controls;
            // The generic argument limits the font reset to controls of type cMultiResTabButton.
            frmMain.ResetFontSizeForTabControl<cMultiResTabButton>(ref oControls);

            // Runs before the list and settings loads, which come after it in this sequence.
            LoadStrings();
            SetContextMenuColor();
            RefillExclusionList();       
            LoadGeneralSettings();
            // The visibility handler is invoked directly with a null EventArgs, so its logic runs
            // during initialization even if Visible does not change. The handler therefore must
            // not dereference its event arguments.
            this_VisibleChanged(this, null);
            // This runs last, after the settings load on the lines above.
            SetInternetSettingsTab();
        }
    }
}
