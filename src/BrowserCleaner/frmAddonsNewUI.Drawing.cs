/*
 * Draws the add-on tree and the search-engine combo box by hand, handles the window buttons, and
 * applies the user's add-on choices. The tree has three levels: browser nodes at level 0, add-on
 * type groups at level 1 and individual add-ons at level 2. Node names hold enum values as
 * integers, and the browser lists in objBrowsers supply each add-on's scan status. While painting,
 * each node's drawn width is added up and stored in its cNodeProperties.TextWidth. Applying the
 * choices finds running browsers, pauses the IE home page monitor shield around Save when the
 * product is registered and not expired, shows the outcome and reloads the list. Each handler
 * catches its own exceptions and writes them to cBrowserCleanerGlobal.oLogger instead of passing
 * them on.
 */
using System;
using Microsoft.Win32;
using System.ServiceProcess;
using System.Drawing;
using ScanEngine;
using ScanEngine.Core;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.ComponentModel;
using System.Management;
using System.Linq;
using System.Drawing.Drawing2D;

namespace BrowserCleaner
{
    public partial class frmAddonsNewUI : Form
    {
		#region Events..
		/// <summary>
		/// Paints one tree node: background, optional icon, display name, a checked-count counter
		/// for type groups, and status text for add-ons. All positions are measured from the node's
		/// bounds, and the widths are summed into nWidth for the selection highlight and for
		/// TextWidth.
		/// </summary>
		private void tvList_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            try
            {
                // Nodes with zero height are skipped entirely: nothing is painted and TextWidth is
                // left unchanged.
                if (e.Bounds.Height > 0)
                {
                    // Running total of the node's drawn width. The icon, name, counter,
                    // default-plugin label and each status text add their measured widths here as
                    // they are worked out.
                    int nWidth = 0;
                    // A node without its own font or colour takes the tree view's, so measuring
                    // and drawing always have a non-null font and a non-empty colour.
                    Font nodeFont = e.Node.NodeFont;

                    if (nodeFont == null)
                    {
                        nodeFont = e.Node.TreeView.Font;
                    }
                    //Indexing Settings Font
                    Font objIndexFont = new Font(nodeFont.FontFamily, nodeFont.Size, GraphicsUnit.Pixel);

                    Color foreColor = e.Node.ForeColor;
                    if (foreColor.IsEmpty)
                    {
                        foreColor = e.Node.TreeView.ForeColor;
                    }
                    // Green is for clean add-ons and red for infected ones. Both, and the normal
                    // colour, are swapped to white further down when the node is selected.
                    Color ForeColorClean = Color.FromArgb(0, 120, 0);
                    Color ForeColorInfect = Color.FromArgb(228, 0, 0);
                    bool InfectedFlag = false;
                    bool CleanFlag = false;
                    string sMalwareName = string.Empty;
                    bool IsEnabled = false;
                    bool IsNotPresent = false;
                    // Centres a 16-pixel image vertically: for a 20-pixel node, (20 - 16) / 2 = 2.
                    // On OS major version 6 or higher the offset is forced to 0.
                    int yOffset = (e.Node.Bounds.Height - 16) / 2;// 16 = Blue Button Height
                    OperatingSystem os = Environment.OSVersion;
                    Version vs = os.Version;
                    if (vs.Major >= 6)
                    {
                        yOffset = 0;
                    }
                    // Clears the row from the node's left edge to the full tree view width, so
                    // text left over from a wider earlier paint of this row is wiped.
                    e.Graphics.FillRectangle(new SolidBrush(e.Node.TreeView.BackColor), new Rectangle(e.Node.Bounds.Left, e.Node.Bounds.Top, e.Node.TreeView.Width, e.Node.Bounds.Height));

                    Image img = null;
                    bool Imageflag = false;
                    // The icon is only drawn, and its width only counted, when the image list
                    // holds the node's ImageKey.
                    if (imgList.Images.ContainsKey(e.Node.ImageKey))
                    {
                        img = imgList.Images[e.Node.ImageKey];
                        Imageflag = true;
                        nWidth += img.Width;
                    }
                    string addonName = string.Empty;
                    // A node without a Tag keeps an empty name, so only its icon and any counter
                    // are drawn.
                    if (e.Node.Tag != null)
                    {
                        addonName = ((cNodeProperties)e.Node.Tag).DisplayName;
                    }

                    // Level-2 nodes are single add-ons. The parent's Name holds the add-on type
                    // and the grandparent's Name holds the browser, both as integers. Together
                    // with the display name they give the key into that browser's add-on list.
                    if (e.Node.Level == 2)
                    {
                        enumAddonType addonType = (enumAddonType)Convert.ToInt32(e.Node.Parent.Name);
                        enumBrowser browserType = (enumBrowser)Convert.ToInt32(e.Node.Parent.Parent.Name);
                        string addonKey = objBrowsers.GetKeyFromNameAndType(addonName, addonType);

                        switch (browserType)
                        {
                            // Each browser case follows the same rule. A key missing from the list
                            // marks the add-on as not present. Otherwise the entries are scanned
                            // in order, and the first one that is Infected or Clean sets the flag
                            // and ends the loop. Entries with any other status are passed over, so
                            // neither flag may end up set.
                            case enumBrowser.InternetExplorer:
                                if (objBrowsers.IEAddonList.ContainsKey(addonKey))
                                {
                                    foreach (cAddonDetailIE addon in objBrowsers.IEAddonList[addonKey])
                                    {
                                        if (addon.Infected == eScanStatus.Infected)
                                        {
                                            sMalwareName = addon.MalwareName;
                                            InfectedFlag = true;
                                            break;
                                        }
                                        if (addon.Infected == eScanStatus.Clean)
                                        {
                                            CleanFlag = true;
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    IsNotPresent = true;
                                }
                                break;
                            case enumBrowser.Firefox:
                                if (objBrowsers.FFAddonList.ContainsKey(addonKey))
                                {
                                    foreach (cAddonDetailFF addon in objBrowsers.FFAddonList[addonKey])
                                    {
                                        // Only the Firefox case sets IsEnabled, by comparing
                                        // AppDisabled with a fixed string. The check runs before
                                        // the status checks, so it sees every entry up to and
                                        // including the one that ends the loop.
                                        if (addon.AppDisabled == XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-1734293339 >> 6 ^ -27096984))
                                        {
                                            IsEnabled = true;
                                        }
                                        if (addon.Infected == eScanStatus.Infected)
                                        {
                                            sMalwareName = addon.MalwareName;
                                            InfectedFlag = true;
                                            break;
                                        }
                                        if (addon.Infected == eScanStatus.Clean)
                                        {
                                            CleanFlag = true;
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    IsNotPresent = true;
                                }
                                break;
                            case enumBrowser.GoogleChrome:
                                if (objBrowsers.GoogleChromeAddonList.ContainsKey(addonKey))
                                {
                                    foreach (cAddonDetailGoogleChrome addon in objBrowsers.GoogleChromeAddonList[addonKey])
                                    {
                                        if (addon.Infected == eScanStatus.Infected)
                                        {
                                            sMalwareName = addon.MalwareName;
                                            InfectedFlag = true;
                                            break;
                                        }
                                        if (addon.Infected == eScanStatus.Clean)
                                        {
                                            CleanFlag = true;
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    IsNotPresent = true;
                                }
                                break;
                            case enumBrowser.Opera:
                                if (objBrowsers.OperaAddonList.ContainsKey(addonKey))
                                {
                                    foreach (cAddonDetailOpera addon in objBrowsers.OperaAddonList[addonKey])
                                    {
                                        if (addon.Infected == eScanStatus.Infected)
                                        {
                                            sMalwareName = addon.MalwareName;
                                            InfectedFlag = true;
                                            break;
                                        }
                                        if (addon.Infected == eScanStatus.Clean)
                                        {
                                            CleanFlag = true;
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    IsNotPresent = true;
                                }
                                break;
                            case enumBrowser.Safari:
                                if (objBrowsers.SafariAddonList.ContainsKey(addonKey))
                                {
                                    foreach (cAddonDetailSafari addon in objBrowsers.SafariAddonList[addonKey])
                                    {
                                        if (addon.Infected == eScanStatus.Infected)
                                        {
                                            sMalwareName = addon.MalwareName;
                                            InfectedFlag = true;
                                            break;
                                        }
                                        if (addon.Infected == eScanStatus.Clean)
                                        {
                                            CleanFlag = true;
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    IsNotPresent = true;
                                }
                                break;
                        }
                    }

                    // The name normally starts 19 pixels to the right of the node's left edge.
                    // Level-1 nodes with no children start at the edge.
                    int xOffset = 19;
					if (e.Node.Level == 1 && e.Node.Nodes.Count == 0)
					{
						xOffset = 0;
					}
					SizeF addonNameSize = e.Graphics.MeasureString(Convert.ToString(addonName), nodeFont);

                    // The two flags can't both be set, because the status loop stops at the first
                    // match. The chosen colour applies to the name, counter and suffix texts.
                    if (InfectedFlag)
                    {
                        foreColor = ForeColorInfect;
                    }
                    if (CleanFlag)
                    {
                        foreColor = ForeColorClean;
                    }
                    nWidth += Convert.ToInt32(addonNameSize.Width);
                    string counterText = string.Empty;
                    SizeF counterTextSize = new SizeF();
                    bool IsDefaultPlugin = false;
                    Font objCounterFont = null;

                    // Type-group nodes that have children show a counter built from the number of
                    // checked children and the total. For example, 3 checked out of 5 passes 3 and
                    // 5 to the format string.
                    if (e.Node.Level == 1 && e.Node.Nodes.Count > 0)
                    {
                        int addonInstalledCount = 0;
                        foreach (TreeNode t in e.Node.Nodes)
                        {
                            if (t.Checked)
                            {
                                addonInstalledCount++;
                            }
                        }
                        counterText = string.Format(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(726665166 ^ 726103142), addonInstalledCount, e.Node.Nodes.Count);
                        // The counter is measured with nodeFont, while it is drawn later with
                        // objIndexFont.
                        counterTextSize = e.Graphics.MeasureString(counterText, nodeFont);
                        nWidth += Convert.ToInt32(counterTextSize.Width);
                        enumAddonType _type = (enumAddonType)Convert.ToInt32(e.Node.Name);

                        // Safari plugin groups get an extra bold label after the counter. Its
                        // width is counted here, and IsDefaultPlugin tells the drawing step to
                        // paint it.
                        if (Convert.ToInt32(e.Node.Parent.Name) == (int)enumBrowser.Safari && _type == enumAddonType.AddonTypePlugin)
                        {
                            objCounterFont = new Font(nodeFont, FontStyle.Bold);
                            SizeF infectedTextSize = e.Graphics.MeasureString(cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-982929765 ^ -981541595)), objCounterFont);
                            nWidth += Convert.ToInt32(infectedTextSize.Width);
                            IsDefaultPlugin = true;
                        }
                    }

                    int notEnabledTextWidth = 0;
                    int notPresentTextWidth = 0;
                    int infectedTextWidth = 0;
                    int cleanTextWidth = 0;
                    // Each status text wraps a localized resource string in fixed text on both
                    // sides, and the infected text also includes the malware name. All four are
                    // built on every paint, but a text is only measured and drawn when its flag is
                    // set, so unused ones add zero width.
                    string notEnabledText = XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(-(1737884684)) ^ -1736512560) + cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-1919803108 ^ -823527540 ^ 1131193718)) + XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-680303171 ^ -680300807);
                    string notPresentText = XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-324863383 ^ -323622323) + cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(994106873 >> 1 ^ 498539244)) + XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1230466628 ^ 1230464256);
                    string infectedText = XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1027808375 ^ 1028918355) + cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(~-647876804 ^ 646517827)) + XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-732865376 ^ -733691424) + sMalwareName + XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1696011591 ^ 1696013827);
                    string cleanText = XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-615541275 ^ -614955583) + cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(617416278 ^ 618295910)) + XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1627136161 ^ 1627139045);
                    
                    // IndexingSettings is called for add-ons with IsEnabled set, for level-1 nodes
                    // without children and for level-0 nodes.
                    if (IsEnabled)
                    {
                        notEnabledTextWidth = (int)e.Graphics.MeasureString(notEnabledText, nodeFont).Width;

                        //Indexing Settings Function Call
                        IndexingSettings(e.Node.TreeView, e.Node);
                    }
                    if (IsNotPresent)
                    {
                        notPresentTextWidth = (int)e.Graphics.MeasureString(notPresentText, nodeFont).Width;
                    }
                    // Infected takes precedence over clean, both here and when drawing, so at most
                    // one of these two widths is non-zero.
                    if (InfectedFlag)
                    {
                        infectedTextWidth = (int)e.Graphics.MeasureString(infectedText, nodeFont).Width;
                    }
                    else if (CleanFlag)
                    {
                        cleanTextWidth = (int)e.Graphics.MeasureString(cleanText, nodeFont).Width;
                    }

                    if (e.Node.Level == 1 && e.Node.Nodes.Count == 0)
                    {
                        IndexingSettings(e.Node.TreeView, e.Node);
                    }
                    if (e.Node.Level == 0)
                    {
                        IndexingSettings(e.Node.TreeView, e.Node);
                    }
                    // nWidth now holds icon + name + counter + label + status widths. For example,
                    // a 16-pixel icon, a 120-pixel name and a 90-pixel infected text give 226.
                    nWidth += cleanTextWidth + infectedTextWidth + notEnabledTextWidth + notPresentTextWidth;

                    // A selected node gets a focus rectangle and a blue fill only as wide as its
                    // content, not the whole row. All three text colours then become white so the
                    // text stays readable on the fill.
                    if ((e.State & TreeNodeStates.Selected) == TreeNodeStates.Selected)
                    {
                        ControlPaint.DrawFocusRectangle(e.Graphics, new Rectangle(e.Node.Bounds.Left + 1, e.Node.Bounds.Top, nWidth, e.Node.TreeView.ItemHeight - 1));
                        e.Graphics.FillRectangle(new SolidBrush(Color.FromArgb(51, 153, 255)), new Rectangle(e.Node.Bounds.Left + 2, e.Node.Bounds.Top + 1, nWidth - 2, e.Node.Bounds.Height - 2));
                        foreColor = Color.White;
                        ForeColorClean = Color.White;
                        ForeColorInfect = Color.White;
                    }
                    // The icon sits 2 pixels in from the left edge and 4 pixels below the vertical
                    // offset.
                    if (Imageflag)
                    {
                        e.Graphics.DrawImage(img, new Point(e.Node.Bounds.Left + 2, e.Node.Bounds.Top + yOffset + 4));
                    }
					e.Graphics.DrawString(Convert.ToString(addonName), nodeFont, new SolidBrush(foreColor), new Point(e.Node.Bounds.Left + xOffset, e.Node.Bounds.Top + yOffset + 3));
					if (e.Node.Level == 1 && e.Node.Nodes.Count > 0)
					{
						// The counter starts where the measured name ends.
						e.Graphics.DrawString(counterText, objIndexFont, new SolidBrush(foreColor), new Point(e.Node.Bounds.Left + xOffset + Convert.ToInt32(addonNameSize.Width), e.Node.Bounds.Top + yOffset + 3));
						if (IsDefaultPlugin)
						{
							// The default-plugin label follows the counter, at name width plus
							// counter width from the text start.
							e.Graphics.DrawString(cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(-1450252885 - -11001797) ^ -1440631090)), objCounterFont, new SolidBrush(foreColor), new Point(e.Node.Bounds.Left + xOffset + Convert.ToInt32(addonNameSize.Width) + Convert.ToInt32(counterTextSize.Width), e.Node.Bounds.Top + yOffset + 3));
						}
					}
					if (IsEnabled)
					{
						// The status texts are placed one after another after the name.
						// Not-enabled comes first, then not-present after its width, then infected
						// or clean after both. For example, name 120, not-enabled 0 and
						// not-present 80 put the infected text at xOffset + 200.
						e.Graphics.DrawString(notEnabledText, nodeFont, new SolidBrush(foreColor), new Point(e.Node.Bounds.Left + xOffset + Convert.ToInt32(addonNameSize.Width), e.Node.Bounds.Top + yOffset + 3));
					}
					if (IsNotPresent)
					{
						e.Graphics.DrawString(notPresentText, nodeFont, new SolidBrush(foreColor), new Point(e.Node.Bounds.Left + xOffset + Convert.ToInt32(addonNameSize.Width + notEnabledTextWidth), e.Node.Bounds.Top + yOffset + 3));
					}

					if (InfectedFlag)
					{
						e.Graphics.DrawString(infectedText, nodeFont, new SolidBrush(ForeColorInfect), new Point(e.Node.Bounds.Left + xOffset + Convert.ToInt32(addonNameSize.Width + notEnabledTextWidth + notPresentTextWidth), e.Node.Bounds.Top + yOffset + 3));
					}
					else if (CleanFlag)
					{
						e.Graphics.DrawString(cleanText, nodeFont, new SolidBrush(ForeColorClean), new Point(e.Node.Bounds.Left + xOffset + Convert.ToInt32(addonNameSize.Width + notEnabledTextWidth + notPresentTextWidth), e.Node.Bounds.Top + yOffset + 3));
					}
					// Stores the measured width on the node's properties. Nodes without a Tag
					// don't keep it.
					if (e.Node.Tag != null)
					{
						((cNodeProperties)e.Node.Tag).TextWidth = nWidth;
					}
				}
			}
			catch (Exception ex)
			{
				// Any failure stops painting this node where it happened; the error is logged and
				// the tree carries on painting.
				cBrowserCleanerGlobal.oLogger.WriteLog(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(18510073 << 6 ^ 1183535362), XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-1460159504 ^ 1374600157 ^ -116493195), ex.Message);
			}
		}

		private void tvList_MouseDown(object sender, MouseEventArgs e)
		{
		}

		private void btnClose_Click(object sender, EventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(664905481 ^ 666290251), XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1040047296 ^ 1038788794), ex.Message);
            }
        }

        private void btnMinimize_Click(object sender, EventArgs e)
        {
            try
            {
                WindowState = FormWindowState.Minimized;
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(517462242 >> 6 ^ 7090209), XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-23272439 << 4 ^ -371641334), ex.Message);
            }
        }

        /// <summary>
        /// Toggles between normal and maximized. Before maximizing, MaximizedBounds is set to the
        /// primary screen's working area so the form stops at the taskbar. The button image is
        /// swapped to match the new state. In the minimized state nothing happens.
        /// </summary>
        private void btnMaximize_Click(object sender, EventArgs e)
        {
            try
            {
                if (WindowState == FormWindowState.Normal)
                {
                    this.MaximizedBounds = Screen.PrimaryScreen.WorkingArea;
                    WindowState = FormWindowState.Maximized;
                    btnMaximize.MiddleImage = GetBMPFromResource(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1262551795 ^ 1263957555), XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(1613019778 + -2031841031) ^ -417545183));
                }
                else if (WindowState == FormWindowState.Maximized)
                {
                    WindowState = FormWindowState.Normal;
                    btnMaximize.MiddleImage = GetBMPFromResource(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1849329106 ^ 1848502570), XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(~184858219 ^ -185678130));
                }
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-1324042133 ^ -1325148375), XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(956243617 ^ 954755651), ex.Message);
            }
        }
        /// <summary>
        /// Keeps the maximize button image in step with the window state however the size changes,
        /// not only through the button.
        /// </summary>
        private void frmAddonsNewUI_SizeChanged(object sender, EventArgs e)
        {
            try
            {
                if (WindowState == FormWindowState.Maximized)
                {
                    this.btnMaximize.MiddleImage = GetBMPFromResource(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-61837380 >> 1 ^ -29408482), XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-978939415 ^ -978116941));
                }
                else
                {
                    this.btnMaximize.MiddleImage = GetBMPFromResource(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-1062922380 ^ -1062044788), XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1084490941 >> 1 ^ 541560068));
                }
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1879566589 ^ 1880131519), XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(1228123787 + -1736513045) ^ -509219458), ex.Message);
            }
        }
        /// <summary>
        /// Draws a one-pixel border in four shades around the container, plus a vertical separator
        /// 7 pixels to the right of the logo, inset 2 pixels at the top and 3 at the bottom.
        /// </summary>
        private void pContainer_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                e.Graphics.DrawLine(new Pen(new SolidBrush(Color.FromArgb(226, 227, 234))), 0, 0, 0, pContainer.Height);
                e.Graphics.DrawLine(new Pen(new SolidBrush(Color.FromArgb(171, 173, 179))), 0, 0, pContainer.Width, 0);
                e.Graphics.DrawLine(new Pen(new SolidBrush(Color.FromArgb(219, 223, 230))), pContainer.Width - 1, 0, pContainer.Width - 1, pContainer.Height);
                e.Graphics.DrawLine(new Pen(new SolidBrush(Color.FromArgb(227, 233, 239))), 0, pContainer.Height - 1, pContainer.Width, pContainer.Height - 1);
                e.Graphics.DrawLine(new Pen(new SolidBrush(Color.FromArgb(171, 173, 179))), pbLogo.Left + pbLogo.Width + 7, 2, pbLogo.Left + pbLogo.Width + 7, pContainer.Height - 3);
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-680303171 ^ -681309441), XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(2104156342 - 1691511769) ^ 412025245), ex.Message);
            }
        }
        /// <summary>
        /// Owner-draws one combo box entry. Items are KeyValuePair&lt;string,
        /// cSearchengineDetail&gt;. Index -1 means there is no item to draw, so only the background
        /// is painted.
        /// </summary>
        private void cmbSearchEngines_DrawItem(object sender, DrawItemEventArgs e)
        {
            try
            {
                e.DrawBackground();
                Brush objBrush = Brushes.Black;
                if (e.Index != -1)
                {
                    KeyValuePair<string, cSearchengineDetail> objSearchEngine = (KeyValuePair<string, cSearchengineDetail>)cmbSearchEngines.Items[e.Index];

                    Image img = objSearchEngine.Value.FavIconImage;
                    int xSpace = 8;
                    // A search engine with no favicon uses a bitmap from the resources, so there
                    // is always an image to draw.
                    if (img == null)
                    {
                        img = GetBMPFromResource(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(2067491031 + 492668423) ^ -1735418950), XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1879566589 ^ 1880137067));
                    }
                    // The icon is scaled from its full source size into a 16x16 box 8 pixels in. A
                    // separator line at 28 pixels runs from y = 0 to the item's bottom, and the
                    // name starts at 38 pixels.
                    e.Graphics.DrawImage(img, new Rectangle(e.Bounds.X + xSpace, e.Bounds.Y, 16, 16), new Rectangle(0, 0, img.Width, img.Height), GraphicsUnit.Pixel);
                    e.Graphics.DrawLine(new Pen(new SolidBrush(Color.FromArgb(171, 173, 179))), e.Bounds.X + xSpace + 20, 0, e.Bounds.X + xSpace + 20, e.Bounds.Top + e.Bounds.Height);
                    e.Graphics.DrawString(objSearchEngine.Value.DisplayName, e.Font, objBrush, new Rectangle(new Point(30 + xSpace, e.Bounds.Top), new Size(e.Bounds.Width - 30, e.Bounds.Height)), StringFormat.GenericDefault);
                    e.DrawFocusRectangle();
                }
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1040047296 ^ 1038791554), XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-143137302 ^ -144666550), ex.Message);
            }
        }
        #endregion

        #region Core Mathod(s)
        /// <summary>
        /// Applies the user's add-on choices. It first warns about checked items the browser will
        /// ignore, then lists the running browsers, then calls Save and reports the result. The
        /// list is always reloaded at the end.
        /// </summary>
        private void btnApply_Click(object sender, EventArgs e)
        {
            try
            {
                #region Check If any AddOn enabled In Opera or Safari
                // Only informs the user: for an Opera plugin group while
                // AllPluginsDisabledFromTopOpera is set, or a Safari extension group while
                // AllExtensionsDisabledFromTopSafari is set, any checked child brings up a
                // message. Saving goes ahead either way. Child nodes with an empty Name are
                // skipped before their Name is parsed.
                foreach (TreeNode parentNode in tvAddons.Nodes)
                {
                    foreach (TreeNode addonNode in parentNode.Nodes)
                    {
                        if (!string.IsNullOrEmpty(addonNode.Name))
                        {
                            enumAddonType etype = (enumAddonType)Convert.ToInt32(addonNode.Name);
                            enumBrowser parentType = (enumBrowser)Convert.ToInt32(parentNode.Name);

                            if (parentType == enumBrowser.Opera && etype == enumAddonType.AddonTypePlugin && this.objBrowsers.AllPluginsDisabledFromTopOpera)
                            {
                                bool anyNodeChecked = false;
                                foreach (TreeNode plgNode in addonNode.Nodes)
                                {
                                    if (plgNode.Checked)
                                    {
                                        anyNodeChecked = true;
                                        break;
                                    }
                                }
                                if (anyNodeChecked)
                                {
                                    MessageBoxEx.Show(this, cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(902838147 ^ 902251093)), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                }
                            }
                            if (parentType == enumBrowser.Safari && etype == enumAddonType.AddonTypeExtension && this.objBrowsers.AllExtensionsDisabledFromTopSafari)
                            {
                                bool anyNodeChecked = false;
                                foreach (TreeNode extNode in addonNode.Nodes)
                                {
                                    if (extNode.Checked)
                                    {
                                        anyNodeChecked = true;
                                        break;
                                    }
                                }
                                if (anyNodeChecked)
                                {
                                    MessageBoxEx.Show(this, cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(930900217 ^ 929767149)), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                }
                            }
                        }
                    }
                }
                #endregion

                // Checks each browser's process. Each running one adds a line of text for the
                // message and an entry in the list that Save receives.
                string runningBrowsers = string.Empty;
                List<enumBrowser> runningBrowsersList = new List<enumBrowser>();
                if (cBrowserCleanerGlobal.IsProcessRunning(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(1613019778 + -2031841031) ^ -417447049)))
                {
                    runningBrowsers = runningBrowsers + XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1040047296 ^ 1038789276) + Environment.NewLine;
                    runningBrowsersList.Add(enumBrowser.InternetExplorer);
                }
                if (cBrowserCleanerGlobal.IsProcessRunning(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(664905481 ^ 666283817)))
                {
                    runningBrowsers = runningBrowsers + XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(994106873 >> 1 ^ 498538622) + Environment.NewLine;
                    runningBrowsersList.Add(enumBrowser.Firefox);
                }
                if (cBrowserCleanerGlobal.IsProcessRunning(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-2076650038 ^ 2065001148 ^ -12929212)))
                {
                    runningBrowsers = runningBrowsers + XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-1062922380 ^ -1062051360) + Environment.NewLine;
                    runningBrowsersList.Add(enumBrowser.GoogleChrome);
                }
                if (cBrowserCleanerGlobal.IsProcessRunning(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1005312157 >> 3 ^ 124416849)))
                {
                    runningBrowsers = runningBrowsers + XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1998743332 ^ 1999966614) + Environment.NewLine;
                    runningBrowsersList.Add(enumBrowser.Opera);
                }
                if (cBrowserCleanerGlobal.IsProcessRunning(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(-(-633246214)) ^ 631872086)))
                {
                    runningBrowsers = runningBrowsers + XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1555314194 ^ 1554202834) + Environment.NewLine;
                    runningBrowsersList.Add(enumBrowser.Safari);
                }
                // For registered, unexpired copies the IE home page monitor shield is turned off
                // before saving. The finally block turns it back on under the same condition, even
                // when Save throws.
                if (cGlobal.cRegDetails.IsRegistered && !cGlobal.cRegDetails.IsExpired)
                {
                    cGlobal.oScanSettings.SetShieldSettings(cEnums.eShieldType.IEHomePageMonitor, false);
                }
                // The message only appears when Save returns true. If any browser is running, the
                // newline-separated list is inserted into a format string; otherwise a plain
                // resource message is shown.
                if (Save(runningBrowsersList))
                {
                    string str = string.Empty;
                    if (runningBrowsersList.Count > 0)
                    {
                        str = string.Format(cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-324863383 ^ -323646279)), runningBrowsers);
                    }
                    else
                    {
                        str = cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(-(1374809158)) ^ -1374067378));
                    }
                    MessageBoxEx.Show(this, str, cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                // Reloads the tree with an empty argument whether or not Save succeeded, so the
                // display reflects the state after applying.
                LoadList(string.Empty);
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(214400624 ^ 214962482), XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(956243617 ^ 954755519), ex.Message);
            }
            finally
            {
                if (cGlobal.cRegDetails.IsRegistered && !cGlobal.cRegDetails.IsExpired)
                {
                    cGlobal.oScanSettings.SetShieldSettings(cEnums.eShieldType.IEHomePageMonitor, true);
                }
            }
        }
        #endregion
    }
}
