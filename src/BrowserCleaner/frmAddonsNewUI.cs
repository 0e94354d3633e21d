/*
 * Builds a custom-skinned settings window whose artwork and icon are read from a separate resource
 * DLL at startup, with labels taken from cResourceManager. The constructor first creates the
 * designer controls. It then loads the DLL as a data file into hResourceDll and picks a font
 * family, falling back to a second one if the first is not installed. Next it applies fonts,
 * localized text and bitmaps, and adjusts the layout for certain UI languages. GetBMPFromResource
 * and GetICOFromResource only work after InitializeResourceDll has set hResourceDll, and
 * FreeResourceDll releases it. HideNodeCheckBox removes the checkbox image from a single tree node
 * through a native tree-view message.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using AdvancedSystemProtector;
using ScanEngine;
using ScanEngine.Core;
using ScanEngine.Utils;

namespace BrowserCleaner
{
	public partial class frmAddonsNewUI : Form
	{
		/// <summary>
		/// Routes every text constant in this class through Get, which passes an integer key to
		/// XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv and returns its result. Each key
		/// is an integer expression built only from literals, so the same expression always gives
		/// the same key.
		/// </summary>
		private static class StringTable
		{
			public static string Get(int key)
			{
				return XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(key);
			}
		}

		/// <summary>
		/// Module handle of the resource DLL, where IntPtr.Zero means not loaded. Both resource
		/// readers check for Zero and return null rather than calling into kernel32.
		/// </summary>
		private IntPtr hResourceDll;

		private DataTable addonsTable;

		private cBrowsers browsers;

		private int intState1;

		private int intState2;

		/// <summary>
		/// boldFont, regularFont and normalFont are built in the constructor from whichever family
		/// survives the fallback check, all at 12 px, with only boldFont bold.
		/// </summary>
		private Font boldFont;

		private Font regularFont;

		private Font normalFont;

		private CUtils utils;

		private cScanEngine scanEngine;

		private bool showRegistrationNag;

		private int infectionCount;

		private frmShowTransDialog transDialog;

		private DataTable dataTable1;

		private DataTable dataTable2;

		private DataTable dataTable3;

		private IContainer components;

		private cTreeView tvList;

		private PictureBox sbRightTopCorner;

		private PictureBox sbLeftTopCorner;

		private PictureBox sbRightBottomCorner;

		private PictureBox sbLeftBottomCorner;

		private PictureBox pLogo;

		private PictureBox sbRightBorder;

		private PictureBox sbLeftBorder;

		private PictureBox sbTopArea;

		private PictureBox sbTopBorder;

		private PictureBox sbBottomBorder;

		private Label lblTitle;

		private Label lblSettingsName;

		private cMultiResButton btnMaximize;

		private cMultiResButton btnMinimize;

		private cMultiResButton btnClose;

		private PictureBox sbBottomArea;

		private cMultiResButton btnApply;

		private PictureBox sbMainBorderRight;

		private PictureBox sbMainBorderLeft;

		private PictureBox sbMainBorderBottomButton;

		private PictureBox sbMainBorderTop;

		private Panel pContainer;

		private TextBox txtHomePage;

		private Label lblSetHomePage;

		private PictureBox pbHomePage;

		private Label lblSearchEngine;

		private ComboBox cmbSearchEngines;

		private ImageList ilIcons;

		private PictureBox pOutdatedVersion;

		private Label lblOutdatedVersion;

		private LinkLabel lblUseDefault;

		private Label lblTitle2;

		private LinkLabel lnkRefresh;

		private ToolTip tipHint;

		private cMultiResButton btnCleanInfections;

		private CheckBox chkDeleteOtherFiles;

		private BackgroundWorker backgroundWorker1;

		private TableLayoutPanel tableLayoutPanel1;

		private Label lblDeleteOtherFiles;

		private CheckBox chkSetHomePage;

		private CheckBox chkUseOwnBrowserSearch;

		/// <summary>
		/// The flags value is passed straight through; InitializeResourceDll uses 2, which is
		/// LOAD_LIBRARY_AS_DATAFILE.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint = "LoadLibraryEx", SetLastError = true)]
		private static extern IntPtr LoadLibraryEx(string fileName, IntPtr file, uint flags);

		/// <summary>
		/// Three overloads map the same kernel32 FindResource entry with different argument types;
		/// the two readers below use the string name, string type form.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint = "FindResource")]
		private static extern IntPtr FindResource(IntPtr hModule, int name, string type);

		[DllImport("kernel32.dll", EntryPoint = "FindResource", SetLastError = true)]
		private static extern IntPtr FindResource(IntPtr hModule, string name, string type);

		[DllImport("kernel32.dll", EntryPoint = "FindResource", SetLastError = true)]
		private static extern IntPtr FindResource(IntPtr hModule, string name, uint type);

		[DllImport("kernel32.dll", EntryPoint = "LoadResource", SetLastError = true)]
		private static extern IntPtr LoadResource(IntPtr hModule, IntPtr hResInfo);

		[DllImport("kernel32.dll", EntryPoint = "SizeofResource", SetLastError = true)]
		private static extern uint SizeofResource(IntPtr hModule, IntPtr hResInfo);

		/// <summary>
		/// TVITEM is passed by ref so the struct's address travels as lParam, which is what the
		/// tree-view item messages expect.
		/// </summary>
		[DllImport("USER32.DLL", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
		private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, ref TVITEM lParam);

		/// <summary>
		/// Removes the checkbox from one node by clearing its state image, leaving the other nodes
		/// checkable. Both treeView's handle and node's handle must already exist, so call this
		/// after the tree has been created and the node added.
		/// </summary>
		private void HideNodeCheckBox(System.Windows.Forms.TreeView treeView, TreeNode node)
		{
			TVITEM item = default(TVITEM);
			item.hItem = node.Handle;
			// Mask 8 is TVIF_STATE, so the control reads only state and stateMask from this
			// struct.
			item.mask = 8;
			// 61440 is 0xF000, the state-image bits 12 to 15; writing state 0 through that mask
			// leaves the item with no state image, which is where the checkbox is drawn.
			item.stateMask = 61440;
			item.state = 0;
			// 4415 is 0x113F, TVM_SETITEMW (0x1100 + 63), sent synchronously to the native tree
			// view.
			frmAddonsNewUI.SendMessage(treeView.Handle, 4415, IntPtr.Zero, ref item);
		}

		/// <summary>
		/// Plain accessor over showRegistrationNag; the constructor sets it to false, overriding
		/// any earlier value.
		/// </summary>
		public bool ShowRegistrationNag
		{
			get
			{
				return this.showRegistrationNag;
			}
			set
			{
				this.showRegistrationNag = value;
			}
		}

		public frmAddonsNewUI()
		{
			nY7uJfvKPtl7QXRSTt8S.Q2DWcXvKtviuFmoAb9T6.JUIvFufVpSB();
			this.hResourceDll = IntPtr.Zero;
			this.utils = new CUtils();
			this.transDialog = new frmShowTransDialog();
			this.dataTable1 = new DataTable();
			this.dataTable2 = new DataTable();
			this.dataTable3 = new DataTable();
			// InitializeComponent has to run before the try block, because every later line
			// assigns fonts, text, images or sizes to controls it creates.
			this.InitializeComponent();
			try
			{
				// The return value is ignored. If the DLL does not load, every image and icon call
				// below returns null and the controls keep no picture instead of throwing.
				this.InitializeResourceDll();
				string text = StringTable.Get(3428928 ^ 3440490);
				// When the requested family is not installed, GDI+ substitutes another one and
				// Font.Name reports the substitute. A case-insensitive mismatch therefore shows
				// the first family is missing, and text switches to the second family.
				Font font = new Font(text, 12f, FontStyle.Regular, GraphicsUnit.Pixel);
				if (font.Name.ToLower() != text.ToLower())
				{
					text = StringTable.Get(unchecked(2067491031 + 492668423) ^ -1735617542);
				}
				// Sizes use GraphicsUnit.Pixel, so 12f means a 12-pixel em height on any display
				// DPI.
				this.Font = new Font(text, 12f, GraphicsUnit.Pixel);
				this.tvList.Font = new Font(text, 12f, FontStyle.Bold, GraphicsUnit.Pixel);
				this.boldFont = new Font(text, 12f, FontStyle.Bold, GraphicsUnit.Pixel);
				this.regularFont = new Font(text, 12f, GraphicsUnit.Pixel);
				this.normalFont = new Font(text, 12f, GraphicsUnit.Pixel);
				this.lblTitle2.Font = new Font(text, 12f, GraphicsUnit.Pixel);
				this.lblSettingsName.Font = new Font(text, 13f, GraphicsUnit.Pixel);
				this.lblTitle.Font = new Font(text, 21f, FontStyle.Bold, GraphicsUnit.Pixel);
				this.lblOutdatedVersion.Font = new Font(text, 12f, FontStyle.Bold, GraphicsUnit.Pixel);
				this.lblSearchEngine.Font = new Font(text, 11f, FontStyle.Regular, GraphicsUnit.Pixel);
				this.lblSetHomePage.Font = new Font(text, 11f, FontStyle.Regular, GraphicsUnit.Pixel);
				this.lblUseDefault.Font = new Font(text, 11f, GraphicsUnit.Pixel);
				this.lnkRefresh.Font = new Font(text, 12f, GraphicsUnit.Pixel);
				this.btnApply.Font = new Font(text, 12f, FontStyle.Bold, GraphicsUnit.Pixel);
				this.btnCleanInfections.Font = new Font(text, 12f, FontStyle.Bold, GraphicsUnit.Pixel);
				this.cmbSearchEngines.Font = new Font(text, 12f, GraphicsUnit.Pixel);
				this.chkDeleteOtherFiles.Font = new Font(text, 12f, GraphicsUnit.Pixel);
				// The delete-other-files option starts checked every time the form is built.
				this.chkDeleteOtherFiles.Checked = true;
				// LoadStrings catches and logs its own exceptions, so a missing string does not
				// stop the image loading that follows.
				this.LoadStrings();
				// Every picture is fetched by a name/type key pair, and some type keys are reused.
				// For example, btnMinimize's middle image and btnApply's left image pass the same
				// type expression.
				this.Icon = this.GetICOFromResource(StringTable.Get(-(-633246214) ^ 631897772), StringTable.Get(~1239242612 ^ -1237990311));
				this.btnMinimize.MiddleImage = this.GetBMPFromResource(StringTable.Get((-1450252885 - -11001797) ^ -1440634452), StringTable.Get(~-1984211433 ^ 1985029810));
				this.btnClose.MiddleImage = this.GetBMPFromResource(StringTable.Get(1875926993 ^ 1875325737), StringTable.Get(902838147 ^ 902150361));
				this.btnMaximize.MiddleImage = this.GetBMPFromResource(StringTable.Get(-(2037788492) ^ -2036417112), StringTable.Get(-(-1648023990) ^ 1647269612));
				this.pLogo.Image = this.GetBMPFromResource(StringTable.Get(unchecked(2067491031 + 492668423) ^ -1735425052), StringTable.Get(~1239242612 ^ -1237899311));
				this.sbRightBorder.Image = this.GetBMPFromResource(StringTable.Get(-1936207874 ^ -1937726814), StringTable.Get(-306299006 ^ -307515176));
				this.sbRightTopCorner.BackgroundImage = this.GetBMPFromResource(StringTable.Get(-304074905 ^ -302562585), StringTable.Get(1169195065 << 5 ^ -1241151366));
				this.sbLeftBorder.Image = this.GetBMPFromResource(StringTable.Get(1849329106 ^ 1848502394), StringTable.Get(-1255836116 ^ -1255081610));
				this.sbLeftTopCorner.BackgroundImage = this.GetBMPFromResource(StringTable.Get(unchecked(-1978374031 + -1302963062) ^ 1014868287), StringTable.Get((2104156342 - 1691511769) ^ 411958151));
				this.sbTopArea.Image = this.GetBMPFromResource(StringTable.Get((-1329340304 + 874667531) ^ -453946467), StringTable.Get((1228123787 + -1736513045) ^ -509143252));
				this.sbRightBottomCorner.BackgroundImage = this.GetBMPFromResource(StringTable.Get(-1842115455 << 6 ^ -1930146236), StringTable.Get(127743187 ^ 126401417));
				this.sbLeftBottomCorner.BackgroundImage = this.GetBMPFromResource(StringTable.Get(-1272975719 ^ -1274511183), StringTable.Get(-935234755 ^ -933954457));
				this.sbBottomBorder.Image = this.GetBMPFromResource(StringTable.Get(1402630195 ^ -940357373 ^ -1803659394), StringTable.Get(2012977717 ^ 2012091759));
				this.sbBottomArea.BackgroundImage = this.GetBMPFromResource(StringTable.Get(-1589789659 ^ -1591029083), StringTable.Get(-615541275 ^ -614925443));
				this.btnApply.LeftImage = this.GetBMPFromResource(StringTable.Get(-1389847100 ^ 1536955340 ^ -157032278), StringTable.Get(~-1984211433 ^ 1985029810));
				this.btnApply.MiddleImage = this.GetBMPFromResource(StringTable.Get(956243617 ^ 954757225), StringTable.Get(264370369 ^ 265582491));
				this.btnApply.RightImage = this.GetBMPFromResource(StringTable.Get(-(1737884684) ^ -1736534778), StringTable.Get(485440102 << 2 ^ 1940481730));
				this.btnCleanInfections.LeftImage = this.GetBMPFromResource(StringTable.Get(148781699 ^ -558019577 ^ -697034714), StringTable.Get(unchecked(-1045435879 - 1842885088) ^ 1405237091));
				this.btnCleanInfections.MiddleImage = this.GetBMPFromResource(StringTable.Get(-1823571260 ^ -1822823412), StringTable.Get(1381363027 << 4 ^ 625695338));
				this.btnCleanInfections.RightImage = this.GetBMPFromResource(StringTable.Get(1084490941 >> 1 ^ 541420716), StringTable.Get(-306299006 ^ -307515176));
				this.pbHomePage.Image = this.GetBMPFromResource(StringTable.Get(-734811657 << 1 ^ -1469039372), StringTable.Get(-680303171 ^ -681122509));
				this.pOutdatedVersion.BackgroundImage = this.GetBMPFromResource(StringTable.Get(-734811657 << 1 ^ -1469039424), StringTable.Get(-2076650038 ^ 2065001148 ^ -13090824));
				ShowRegistrationNag = false;
				// Places lnkRefresh 11 px in from the right edge of pOutdatedVersion. For example,
				// a width of 400 and a link width of 80 give Left = 400 - 80 - 11 = 309.
				this.lnkRefresh.Left = this.pOutdatedVersion.Width - this.lnkRefresh.Width - 11;
				// Runs on every construction inside the try block, so an exception here skips the
				// language-specific layout below.
				cBrowserCleanerGlobal.LoadAllSafeLists();
				// Lower-cased so each comparison below is case-insensitive, provided the keys are
				// lower case.
				string nameAbbv = cGlobal.oScanSettings.CurrentLangSettings.NameAbbv.ToLower();
				// Any of fourteen language abbreviations selects a compact layout. The container,
				// home-page box and search combo become 250 px wide, and the delete-files checkbox
				// and label move to fixed positions.
				if (nameAbbv == StringTable.Get(391899048 ^ 391079344)
					|| nameAbbv == StringTable.Get((208308073 + -318151294) ^ -110661941)
					|| nameAbbv == StringTable.Get(-357537457 ^ -358290585)
					|| nameAbbv == StringTable.Get(~-2006438435 ^ 2005094418)
					|| nameAbbv == StringTable.Get(-939268833 >> 3 ^ -116064613)
					|| nameAbbv == StringTable.Get(1875926993 ^ 1875172753)
					|| nameAbbv == StringTable.Get(-304074905 ^ -302731985)
					|| nameAbbv == StringTable.Get((52762566 - 474744491) ^ -422735029)
					|| nameAbbv == StringTable.Get(148781699 ^ -558019577 ^ -696781608)
					|| nameAbbv == StringTable.Get(-1614264511 ^ -1612921563)
					|| nameAbbv == StringTable.Get(-1507026992 ^ -1878390027 ^ 909254473)
					|| nameAbbv == StringTable.Get((-735684396 + 1562858010) ^ 827926682)
					|| nameAbbv == StringTable.Get(1027808375 ^ 1029152267)
					|| nameAbbv == StringTable.Get(unchecked(1353399752 - -2124164768) ^ -816579876))
				{
					// Two of the abbreviations also shrink both option labels from 11 px to 10 px
					// in the same family.
					if (nameAbbv == StringTable.Get(1097635687 ^ 1098388739) || nameAbbv == StringTable.Get(-1802051995 ^ -1803396003))
					{
						this.lblSearchEngine.Font = new Font(text, 10f, FontStyle.Regular, GraphicsUnit.Pixel);
						this.lblSetHomePage.Font = new Font(text, 10f, FontStyle.Regular, GraphicsUnit.Pixel);
					}
					this.pContainer.Size = new Size(250, 23);
					this.txtHomePage.Size = new Size(250, this.txtHomePage.Size.Height);
					this.cmbSearchEngines.Size = new Size(250, this.cmbSearchEngines.Size.Height);
					this.chkDeleteOtherFiles.Location = new Point(16, 6);
					this.lblDeleteOtherFiles.Location = new Point(13, 22);
					// Processes queued window messages before the constructor continues, so the
					// resized controls are handled right away.
					Application.DoEvents();
				}
			}
			catch (Exception ex)
			{
				// Any exception abandons the rest of the block, leaving later fonts, images and
				// sizes at their designer values; only the message text is logged.
				cBrowserCleanerGlobal.oLogger.WriteLog(StringTable.Get(~500409950 ^ -499435805), StringTable.Get(-939268833 >> 3 ^ -115928095), ex.Message);
			}
		}

		/// <summary>
		/// Sets control texts from cResourceManager by key. Every text shown is overwritten each
		/// call, except that the two titles depend on the condition below.
		/// </summary>
		public void LoadStrings()
		{
			try
			{
				this.btnApply.Text = cResourceManager.LoadString(StringTable.Get(~1784724682 ^ -1786101029));
				// Titles are filled only when the UI language is English and cGlobal.Y0I7lyxrCw is
				// true. Otherwise a chained assignment blanks both.
				if (cGlobal.oScanSettings.CurrentLangSettings.LangIdentifier == cEnums.LanguageIdentifier.Lang_English && cGlobal.Y0I7lyxrCw)
				{
					this.lblSettingsName.Text = cResourceManager.LoadString(StringTable.Get(unchecked(2067491031 + 492668423) ^ -1735626226));
					this.lblTitle.Text = cResourceManager.LoadString(StringTable.Get(-143137302 ^ -144481516));
				}
				else
				{
					this.lblSettingsName.Text = this.lblTitle.Text = string.Empty;
				}
				this.lblTitle2.Text = cResourceManager.LoadString(StringTable.Get(1555314194 ^ 1554209136));
				this.lblOutdatedVersion.Text = cResourceManager.LoadString(StringTable.Get(-1460159504 ^ 1374600157 ^ -116494511));
				this.lblSetHomePage.Text = cResourceManager.LoadString(StringTable.Get(-306299006 ^ -307671006));
				this.lnkRefresh.Text = cResourceManager.LoadString(StringTable.Get(-939268833 >> 3 ^ -116051007));
				this.lblUseDefault.Text = cResourceManager.LoadString(StringTable.Get(915114843 ^ 916251799));
				this.lblSearchEngine.Text = cResourceManager.LoadString(StringTable.Get(~-647876804 ^ 646627121));
				this.chkDeleteOtherFiles.Text = cResourceManager.LoadString(StringTable.Get(1056912677 ^ 1055409411));
				this.btnCleanInfections.Text = cResourceManager.LoadString(StringTable.Get(-557372789 << 3 ^ -164748284));
				this.lblDeleteOtherFiles.Text = cResourceManager.LoadString(StringTable.Get(-61837380 >> 1 ^ -29407406));
			}
			catch (Exception ex)
			{
				// An exception on one key stops the remaining assignments, so later controls keep
				// whatever text they had.
				cBrowserCleanerGlobal.oLogger.WriteLog(StringTable.Get(-1842115455 << 6 ^ -1930146046), StringTable.Get((208308073 + -318151294) ^ -110675883), ex.Message);
			}
		}

		/// <summary>
		/// Releases the module only when a handle is held; failures are logged rather than thrown.
		/// </summary>
		private void FreeResourceDll()
		{
			try
			{
				if (this.hResourceDll != IntPtr.Zero)
				{
					cWinApi.FreeLibrary(this.hResourceDll);
				}
			}
			catch (Exception ex)
			{
				cBrowserCleanerGlobal.oLogger.WriteLog(StringTable.Get(1524731683 ^ 1526128737), StringTable.Get(-1255836116 ^ -1255012626), ex.Message);
			}
		}

		/// <summary>
		/// Loads the resource DLL from the startup folder into hResourceDll and returns true only
		/// when a handle was obtained.
		/// </summary>
		private bool InitializeResourceDll()
		{
			bool result = false;
			// Reset first so that a failed load, or an exception, leaves the handle at Zero for
			// the readers to detect.
			this.hResourceDll = IntPtr.Zero;
			try
			{
				// The path is built from Application.StartupPath, not the working directory. Flag
				// 2 maps the module for resource access only, without running its code.
				this.hResourceDll = frmAddonsNewUI.LoadLibraryEx(Path.Combine(Application.StartupPath, StringTable.Get(-2030259919 ^ -2031448703)), IntPtr.Zero, 2u);
				if (this.hResourceDll != IntPtr.Zero)
				{
					result = true;
				}
			}
			catch (Exception ex)
			{
				cBrowserCleanerGlobal.oLogger.WriteLog(StringTable.Get(~184858219 ^ -185850154), StringTable.Get(127743187 ^ 126501943), ex.Message);
			}
			return result;
		}

		/// <summary>
		/// Finds a resource by name and type, reads its size, gets a pointer to its data and copies
		/// that many bytes into a managed array. It then decodes the array as an image. It returns
		/// null when no DLL is loaded, and logs and returns null when any step throws, such as a
		/// resource that cannot be found or decoded.
		/// </summary>
		private Bitmap GetBMPFromResource(string sName, string sType)
		{
			Bitmap bitmap = null;
			try
			{
				if (this.hResourceDll != IntPtr.Zero)
				{
					IntPtr hResInfo = frmAddonsNewUI.FindResource(this.hResourceDll, sName, sType);
					uint size = frmAddonsNewUI.SizeofResource(this.hResourceDll, hResInfo);
					IntPtr data = frmAddonsNewUI.LoadResource(this.hResourceDll, hResInfo);
					// Copying into a managed array gives the stream its own bytes rather than
					// reading the module's memory directly.
					byte[] buffer = new byte[(int)size];
					Marshal.Copy(data, buffer, 0, (int)size);
					// The stream is disposed as soon as the image is built, so the returned bitmap
					// is a copy that does not depend on the stream; any change to this order should
					// be checked against the image still drawing after the using block.
					using (MemoryStream stream = new MemoryStream(buffer))
					using (Image image = Image.FromStream(stream))
					{
						// The Bitmap(Image) constructor draws the decoded image into a new bitmap,
						// which is the object handed back to callers.
						bitmap = new Bitmap(image);
					}
				}
			}
			catch (Exception ex)
			{
				cBrowserCleanerGlobal.oLogger.WriteLog(StringTable.Get(-732865376 ^ -733596702), StringTable.Get(1056912677 ^ 1055409207), ex.Message);
			}
			return bitmap;
		}

		/// <summary>
		/// Uses the same find, size, load and copy sequence as GetBMPFromResource, but builds an
		/// Icon from the stream. A null result leaves the form's Icon unset when called from the
		/// constructor.
		/// </summary>
		private Icon GetICOFromResource(string sName, string sType)
		{
			Icon icon = null;
			try
			{
				if (this.hResourceDll != IntPtr.Zero)
				{
					IntPtr hResInfo = frmAddonsNewUI.FindResource(this.hResourceDll, sName, sType);
					uint size = frmAddonsNewUI.SizeofResource(this.hResourceDll, hResInfo);
					IntPtr data = frmAddonsNewUI.LoadResource(this.hResourceDll, hResInfo);
					byte[] buffer = new byte[(int)size];
					Marshal.Copy(data, buffer, 0, (int)size);
					using (MemoryStream stream = new MemoryStream(buffer))
					{
						icon = new Icon(stream);
					}
				}
			}
			catch (Exception ex)
			{
				// Uses the same first log key as FreeResourceDll but a different second key, so
				// log entries from the two methods can still be told apart.
				cBrowserCleanerGlobal.oLogger.WriteLog(StringTable.Get(1524731683 ^ 1526128737), StringTable.Get(18510073 << 6 ^ 1183534970), ex.Message);
			}
			return icon;
		}
	}
}
