using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using ScanEngine.Core;

namespace BrowserCleaner
{
    public partial class frmAddonsNewUI : Form
    {
        #region Backgorund Thread to load the Addon details

        /// <summary>
        /// Runs on the UI thread once the worker finishes, so building the tree and touching
        /// controls here is allowed. A non-empty e.Result string is kept and shown to the user at
        /// the end. Any exception is logged rather than rethrown, and the finally block always
        /// closes the progress display.
        /// </summary>
        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                enumBrowser dbwDefaultBrowser = default(enumBrowser);
                string text = string.Empty;
                // Convert.ToString returns an empty string for null, so text stays empty when the
                // worker returned nothing and no message box is shown later.
                if (e.Result != null && !string.IsNullOrEmpty(Convert.ToString(e.Result)))
                {
                    text = Convert.ToString(e.Result);
                }

                // The default browser is read once and drives two things: the "active" suffix on
                // its node label, and its node being placed first in the tree.
                dbwDefaultBrowser = this.browsers.GetDefaultBrowser();

                // IE Node

                TreeNode Node = new TreeNode();
                string pDesc = cBrowserCleanerGlobal.GetEnumDescription(enumBrowser.InternetExplorer);
                // Each browser root node gets a fixed numeric Name from 1 (IE) to 5 (Safari). Its
                // image key (IE, FF, GC, OP, SF) must match the keys used when the browser icons
                // are added to ilIcons further down.
                Node.Name = Convert.ToString(1);
                if (dbwDefaultBrowser == enumBrowser.InternetExplorer)
                {
                    pDesc = pDesc + " " + ScanEngine.Core.cResourceManager.LoadString("$SYSACTIVE$");
                }
                cNodeProperties Properties_IE = new cNodeProperties();
                Properties_IE.DisplayName = pDesc;
                Node.Tag = Properties_IE;
                Node.SelectedImageKey = Node.ImageKey = "IE";

                // Firefox Node

                TreeNode nodeFF = new TreeNode();
                pDesc = cBrowserCleanerGlobal.GetEnumDescription(enumBrowser.Firefox);
                if (dbwDefaultBrowser == enumBrowser.Firefox)
                {
                    pDesc = pDesc + " " + ScanEngine.Core.cResourceManager.LoadString("$SYSACTIVE$");
                }
                cNodeProperties m_PropertiesFF = new cNodeProperties();
                m_PropertiesFF.DisplayName = pDesc;
                nodeFF.Tag = m_PropertiesFF;
                nodeFF.SelectedImageKey = nodeFF.ImageKey = "FF";
                nodeFF.Name = Convert.ToString(2);


                TreeNode nodeChrome = new TreeNode();
                pDesc = cBrowserCleanerGlobal.GetEnumDescription(enumBrowser.GoogleChrome);
                if (dbwDefaultBrowser == enumBrowser.GoogleChrome)
                {
                    pDesc = pDesc + " " + ScanEngine.Core.cResourceManager.LoadString("$SYSACTIVE$");
                }
                cNodeProperties m_PropertiesChrome = new cNodeProperties();
                m_PropertiesChrome.DisplayName = pDesc;
                nodeChrome.Tag = m_PropertiesChrome;
                nodeChrome.Name = Convert.ToString(3);
                nodeChrome.SelectedImageKey = nodeChrome.ImageKey = "GC";


                TreeNode nodeOpera = new TreeNode();
                pDesc = cBrowserCleanerGlobal.GetEnumDescription(enumBrowser.Opera);
                if (dbwDefaultBrowser == enumBrowser.Opera)
                {
                    pDesc = pDesc + " " + ScanEngine.Core.cResourceManager.LoadString("$SYSACTIVE$");
                }
                cNodeProperties m_PropertiesOpera = new cNodeProperties();
                m_PropertiesOpera.DisplayName = pDesc;
                nodeOpera.Tag = m_PropertiesOpera;
                nodeOpera.Name = Convert.ToString(4);
                nodeOpera.SelectedImageKey = nodeOpera.ImageKey = "OP";


                TreeNode nodeSafari = new TreeNode();
                pDesc = cBrowserCleanerGlobal.GetEnumDescription(enumBrowser.Safari);
                if (dbwDefaultBrowser == enumBrowser.Safari)
                {
                    pDesc = pDesc + " " + ScanEngine.Core.cResourceManager.LoadString("$SYSACTIVE$");
                }
                cNodeProperties m_PropertiesSafari = new cNodeProperties();
                m_PropertiesSafari.DisplayName = pDesc;
                nodeSafari.Tag = m_PropertiesSafari;
                nodeSafari.Name = Convert.ToString(5);
                nodeSafari.SelectedImageKey = nodeSafari.ImageKey = "SF";

                // The counter is reset before the five AddItemToList calls, which accumulate into
                // it by ref. After the tree is built, a value above zero makes btnCleanInfections visible.
                this.infectionCount = 0;

                //Adding the existing Addon details to the Treeview
                this.AddItemToListIE(Node, this.browsers.IEAddonList, ref this.infectionCount);
                this.AddItemToListFF(nodeFF, this.browsers.FFAddonList, ref this.infectionCount);
                this.AddItemToListChrome(nodeChrome, this.browsers.GoogleChromeAddonList, ref this.infectionCount);
                this.AddItemToListOpera(nodeOpera, this.browsers.OperaAddonList, ref this.infectionCount);
                this.AddItemToListSafari(nodeSafari, this.browsers.SafariAddonList, ref this.infectionCount);
                //Till here Adding the existing Addon details to the Treeview

                this.ilIcons.Images.Clear();

                //Adding the Disabled Addons to the Treeview
                this.addonsTable = this.GetDisableItemsList();
                // Disabled add-ons from the stored list are merged in here. A row is added only
                // when its browser is installed, that browser's add-on list is non-null, and the
                // key built from name and type is not already present. This keeps an add-on that
                // is both listed and disabled from appearing twice.
                if (this.addonsTable != null && this.addonsTable.Rows.Count > 0)
                {
                    foreach (DataRow row in addonsTable.Rows)
                    {
                        string sName = string.Empty;
                        enumBrowser eBrowserType = enumBrowser.None;
                        enumAddonType eAType = enumAddonType.AddonTypeNone;
                        // A column that is null keeps the defaults set above: an empty name,
                        // AddonTypeNone and enumBrowser.None.
                        if (row["NAME"] != null)
                        {
                            sName = Convert.ToString(row["NAME"]);
                        }

                        if (row["TYPE"] != null)
                        {
                            eAType = ((enumAddonType)(Convert.ToInt32(row["TYPE"])));
                        }

                    if (row["BROWSERTYPE"] != null)
                    {
                        // The stored integer is cast straight to the enum with no range check.
                        // Values that match no case below are skipped by the switch.
                        eBrowserType = ((enumBrowser)(Convert.ToInt32(row["BROWSERTYPE"])));

                     }

                    string sAddonKey = this.browsers.GetKeyFromNameAndType(sName, eAType);

                    // There is no default case, so rows for enumBrowser.None or an unknown browser
                    // are dropped silently.
                    switch (eBrowserType)
                    {
                        case enumBrowser.InternetExplorer:
                            if ((this.browsers.IeInstalled) && (this.browsers.IEAddonList != null))
                            {
                                if (!this.browsers.IEAddonList.ContainsKey(sAddonKey))
                                {
                                    AddItemToList(Node, sName, eAType, false);
                                }
                            }
                            break;

                        case enumBrowser.Firefox:
                            if ((this.browsers.FFInstalled) && (this.browsers.FFAddonList != null))
                            {
                                if (!this.browsers.FFAddonList.ContainsKey(sAddonKey))
                                {
                                    AddItemToList(nodeFF, sName, eAType, false);
                                }
                            }
                            break;

                        case enumBrowser.GoogleChrome:
                            if ((this.browsers.GoogleChromeInstalled) && (this.browsers.GoogleChromeAddonList != null))
                            {
                                if (!this.browsers.GoogleChromeAddonList.ContainsKey(sAddonKey))
                                {
                                    AddItemToList(nodeChrome, sName, eAType, false);
                                }
                            }
                            break;

                        case enumBrowser.Opera:
                            if ((this.browsers.OperaInstalled) && (this.browsers.OperaAddonList != null))
                            {
                                if (!this.browsers.OperaAddonList.ContainsKey(sAddonKey))
                                {
                                    AddItemToList(nodeOpera, sName, eAType, false);
                                }
                            }
                            break;

                        case enumBrowser.Safari:
                            if ((this.browsers.SafariInstalled) && (this.browsers.SafariAddonList != null))
                            {
                                if (!this.browsers.SafariAddonList.ContainsKey(sAddonKey))
                                {
                                    AddItemToList(nodeSafari, sName, eAType, false);
                                }
                            }
                            break;
                    }
                }
            }
            //Till here Adding the Disabled Addons to the Treeview

            #region Check the IE Add-ons nodes

            //If the IE browser is installed then check the subnodes of the IE node as if all the subnodes are checked,
            //then check the main node as well indicating that all the Add-ons are checked
            if (this.browsers.IeInstalled)
            {
                //number of nodes checked

                int TChecked = 0;

                //looping through the Sub Nodes and checking if all the sub-nodes are checked or not
                foreach (TreeNode oNode in Node.Nodes)
                {
                    // A child node is checked only when all of its own sub-nodes are checked. A
                    // child with no sub-nodes counts as fully checked, because 0 equals 0. The
                    // root needs Nodes.Count > 0 as well, so a browser with no add-ons stays
                    // unchecked.
                    int tchecked = 0;
                    foreach (object subnode in oNode.Nodes)
                    {
                        if(((TreeNode)subnode).Checked) tchecked++;
                    }
                    //if the no of sub-nodes checked are equal to total no. of sub-nodes,
                    //then check this node as well as all the nodes have
                    //been checked
                    if (tchecked == oNode.Nodes.Count)
                    {
                        oNode.Checked = true;
                        TChecked++;
                    }
                    else //else not to be checked
                    {
                        oNode.Checked = false;
                    }
                }

                //same as above
                if (Node.Nodes.Count > 0 && TChecked == Node.Nodes.Count)
                    Node.Checked = true;
                else
                    Node.Checked = false;
                //Till here all the sub nodes are checked or not


                if (this.browsers.IconInternetExplorer != null)
                    this.ilIcons.Images.Add("IE", this.browsers.IconInternetExplorer);

                // The placeholder is added after the check states are worked out, so it never
                // affects them. When the browser is open, the text becomes $CRTBUF$ formatted with
                // the browser name instead of $NOAO$.
                if (Node.Nodes.Count == 0)
                {
                    string nouii = ScanEngine.Core.cResourceManager.LoadString("$NOAO$");
                    if (this.browsers.IeOpen)
                    {
                        nouii = string.Format(ScanEngine.Core.cResourceManager.LoadString("$CRTBUF$"), cBrowserCleanerGlobal.GetEnumDescription(enumBrowser.InternetExplorer));
                    }

                    TreeNode IETreeNode = new TreeNode("IE");
                    cNodeProperties Properties = new cNodeProperties();
                    Properties.DisplayName = nouii;
                    IETreeNode.Tag = Properties;
                    IETreeNode.NodeFont = this.boldFont;
                    Node.Nodes.Add(IETreeNode);
                }
            }
            #endregion

            #region Check the Firefox Add-ons nodes

            // Same check-state and placeholder logic as the IE block, applied to the Firefox node.
            if (this.browsers.FFInstalled)
            {
                //number of nodes checked
                int TChecked = 0;

                //looping through the Sub Nodes and checking if all the sub-nodes are checked or not
                foreach (TreeNode oNode in nodeFF.Nodes)
                {
                    int tchecked = 0;
                    foreach (object subnode in oNode.Nodes)
                    {
                        if (((TreeNode)subnode).Checked) tchecked++;
                    }

                    //if the no of sub-nodes checked are equal to total no. of sub-nodes,
                    //then check this node as well as all the nodes have
                    //been checked
                    if (tchecked == oNode.Nodes.Count)
                    {
                        oNode.Checked = true;
                        TChecked++;
                    }
                    else //else not to be checked
                    {
                        oNode.Checked = false;
                    }
                }
                //same as above
                if (nodeFF.Nodes.Count > 0 && TChecked == nodeFF.Nodes.Count) 
                    nodeFF.Checked = true;
                else 
                    nodeFF.Checked = false;
             // Till here all the sub nodes are checked or not


                if (this.browsers.IconFirefox != null)
                    this.ilIcons.Images.Add("FF", this.browsers.IconFirefox);

                if (nodeFF.Nodes.Count == 0)
                {
                    string nouii = ScanEngine.Core.cResourceManager.LoadString("$NOAO$");
                    if (this.browsers.FFOpen)
                    {
                        nouii = string.Format(ScanEngine.Core.cResourceManager.LoadString("$CRTBUF$"), cBrowserCleanerGlobal.GetEnumDescription(enumBrowser.Firefox));
                    }

                    TreeNode nodeFF_ = new TreeNode("FF");
                    cNodeProperties Properties_FF = new cNodeProperties();
                    Properties_FF.DisplayName = nouii;
                    nodeFF_.Tag = Properties_FF;
                    nodeFF_.NodeFont = this.boldFont;
                    nodeFF.Nodes.Add(nodeFF_);
                }
            }
            #endregion


            #region Check the Chrome Add-ons nodes           
            // Same check-state and placeholder logic as the IE block, applied to the Chrome node.
            if (this.browsers.GoogleChromeInstalled)
            {
                //number of nodes checked
                int TChecked = 0;

                //looping through the Sub Nodes and checking if all the sub-nodes are checked or not
                foreach (TreeNode oNode in nodeChrome.Nodes)
                {
                    int tchecked = 0;
                    foreach (object subnode in oNode.Nodes)
                    {
                        if (((TreeNode)subnode).Checked) tchecked++;
                    }

                    //if the no of sub-nodes checked are equal to total no. of sub-nodes,
                    //then check this node as well as all the nodes have
                    //been checked
                    if (tchecked == oNode.Nodes.Count)
                    {
                        oNode.Checked = true;
                        TChecked++;
                    }
                    else  //else not to be checked
                    {
                        oNode.Checked = false;
                    }
                }
                //same as above
                if (nodeChrome.Nodes.Count > 0 && TChecked == nodeChrome.Nodes.Count) 
                    nodeChrome.Checked = true;
                else 
                    nodeChrome.Checked = false;
                // Till here all the sub nodes are checked or not

                
                if (this.browsers.IconChrome != null)
                    this.ilIcons.Images.Add("GC", this.browsers.IconChrome);

                if (nodeChrome.Nodes.Count == 0)
                {
                    string nouii = ScanEngine.Core.cResourceManager.LoadString("$NOAO$");
                    if (this.browsers.GoogleChromeOpen)
                    {
                        nouii = string.Format(ScanEngine.Core.cResourceManager.LoadString("$CRTBUF$"), cBrowserCleanerGlobal.GetEnumDescription(enumBrowser.GoogleChrome));
                    }

                    TreeNode nodeChrome_ = new TreeNode("GC");
                    cNodeProperties Properties_Chrome = new cNodeProperties();
                    Properties_Chrome.DisplayName = nouii;
                    nodeChrome_.Tag = Properties_Chrome;
                    nodeChrome_.NodeFont = this.boldFont;
                    nodeChrome.Nodes.Add(nodeChrome_);
                }
            }
            #endregion
            
            #region Check the Opera Add-ons nodes
            // Same check-state and placeholder logic as the IE block, applied to the Opera node.
            if (this.browsers.OperaInstalled)
            {
                //number of nodes checked
                int TChecked = 0;

                //looping through the Sub Nodes and checking if all the sub-nodes are checked or not
                foreach (TreeNode oNode in nodeOpera.Nodes)
                {
                    int tchecked = 0;
                    foreach (object subnode in oNode.Nodes)
                    {
                        if (((TreeNode)subnode).Checked) tchecked++;
                    }

                    //if the no of sub-nodes checked are equal to total no. of sub-nodes,
                    //then check this node as well as all the nodes have
                    //been checked
                    if (tchecked == oNode.Nodes.Count)
                    {
                        oNode.Checked = true;
                        TChecked++;
                    }
                    else //else not to be checked
                    {
                        oNode.Checked = false;
                    }
                }
                //same as above
                if (nodeOpera.Nodes.Count > 0 && TChecked == nodeOpera.Nodes.Count) 
                    nodeOpera.Checked = true;
                else 
                    nodeOpera.Checked = false;
                // Till here all the sub nodes are checked or not

                if (this.browsers.IconOpera != null)
                    this.ilIcons.Images.Add("OP", this.browsers.IconOpera);

                if (nodeOpera.Nodes.Count == 0)
                {
                    string nouii = ScanEngine.Core.cResourceManager.LoadString("$NOAO$");
                    if (this.browsers.OperaOpen)
                    {
                        nouii = string.Format(ScanEngine.Core.cResourceManager.LoadString("$CRTBUF$"), cBrowserCleanerGlobal.GetEnumDescription(enumBrowser.Opera));
                    }

                    TreeNode nodeOpera_ = new TreeNode("OP");
                    cNodeProperties Properties_Opera = new cNodeProperties();
                    Properties_Opera.DisplayName = nouii;
                    nodeOpera_.Tag = Properties_Opera;
                    nodeOpera_.NodeFont = this.boldFont;
                    nodeOpera.Nodes.Add(nodeOpera_);
                }
            }
            #endregion

            #region Check the Safari Add-ons nodes
            // Same check-state and placeholder logic as the IE block, applied to the Safari node.
            if (this.browsers.SafariInstalled)
            {
                //number of nodes checked
                int TChecked = 0;

                //looping through the Sub Nodes and checking if all the sub-nodes are checked or not
                foreach (TreeNode oNode in nodeSafari.Nodes)
                {
                    int tchecked = 0;
                    foreach (object subnode in oNode.Nodes)
                    {
                        if (((TreeNode)subnode).Checked) tchecked++;
                    }

                    //if the no of sub-nodes checked are equal to total no. of sub-nodes,
                    //then check this node as well as all the nodes have
                    //been checked
                    if (tchecked == oNode.Nodes.Count)
                    {
                        oNode.Checked = true;
                        TChecked++;
                    }
                    else //else not to be checked
                    {
                        oNode.Checked = false;
                    }
                }

                //same as above
                if (nodeSafari.Nodes.Count > 0 && TChecked == nodeSafari.Nodes.Count) 
                    nodeSafari.Checked = true;
                else 
                    nodeSafari.Checked = false;
                // Till here all the sub nodes are checked or not



                if (this.browsers.IconSafari != null)
                    this.ilIcons.Images.Add("SF", this.browsers.IconSafari);

                if (nodeSafari.Nodes.Count == 0)
                {
                    string nouii = ScanEngine.Core.cResourceManager.LoadString("$NOAO$");
                    if (this.browsers.SafariOpen)
                    {
                        nouii = string.Format(ScanEngine.Core.cResourceManager.LoadString("$CRTBUF$"), cBrowserCleanerGlobal.GetEnumDescription(enumBrowser.Safari));
                    }

                    TreeNode nodeSafari_ = new TreeNode("SF");
                    cNodeProperties Properties_Safari = new cNodeProperties();
                    Properties_Safari.DisplayName = nouii;
                    nodeSafari_.Tag = Properties_Safari;
                    nodeSafari_.NodeFont = this.boldFont;
                    nodeSafari.Nodes.Add(nodeSafari_);
                }
            }
            #endregion

            //Adding the default browser nodes first on the top
            switch (dbwDefaultBrowser)
            {
                // The default browser's node goes in first, but only if that browser is installed.
                // Otherwise nothing is added here, and the fixed order below decides the top node.
                case enumBrowser.InternetExplorer:
                    if (this.browsers.IeInstalled) this.tvList.Nodes.Add(Node);
                    break;

                case enumBrowser.Firefox:
                    if (this.browsers.FFInstalled) this.tvList.Nodes.Add(nodeFF);
                    break;

                case enumBrowser.GoogleChrome:
                    if (this.browsers.GoogleChromeInstalled) this.tvList.Nodes.Add(nodeChrome);
                    break;

                case enumBrowser.Opera:
                    if (this.browsers.OperaInstalled) this.tvList.Nodes.Add(nodeOpera);
                    break;

                case enumBrowser.Safari:
                    if (this.browsers.SafariInstalled) this.tvList.Nodes.Add(nodeSafari);
                    break;
            }

            //add the rest of the nodes of the other installed browsers after the Default browser node.
            if (this.browsers.IeInstalled && !this.tvList.Nodes.Contains(Node)) this.tvList.Nodes.Add(Node);
            // The Contains test skips the node already added as the default. Adding a TreeNode
            // that already belongs to a tree throws ArgumentException, so these tests are
            // required.
            if (this.browsers.FFInstalled && !this.tvList.Nodes.Contains(nodeFF)) this.tvList.Nodes.Add(nodeFF);
            if (this.browsers.GoogleChromeInstalled && !this.tvList.Nodes.Contains(nodeChrome)) this.tvList.Nodes.Add(nodeChrome);
            if (this.browsers.OperaInstalled && !this.tvList.Nodes.Contains(nodeOpera)) this.tvList.Nodes.Add(nodeOpera);
            if (this.browsers.SafariInstalled && !this.tvList.Nodes.Contains(nodeSafari)) this.tvList.Nodes.Add(nodeSafari);
            
            // These two images are added after the browser icons, so they sit at the end of the
            // list.
            this.ilIcons.Images.Add("CK", GetBMPFromResource("BrowserCleaner.1428.png", "BrowserCleaner.16_x_16.ico"));
            this.ilIcons.Images.Add("GD", GetBMPFromResource("BrowserCleaner.1430.png", "BrowserCleaner.16_x_16_Grey.ico"));

            //Load the default values
            this.txtHomePage.Text = this.browsers.GetHomePage();
            // Tag holds the home page as loaded. Later edits change Text but leave Tag unchanged.
            this.txtHomePage.Tag = this.txtHomePage.Text;
            
            #region Load the Search engines list
            string DefaultSearchEngine = string.Empty;
            Dictionary<string, cSearchengineDetail> searchEngines = null;
            searchEngines = this.browsers.GetSearchEngines(out DefaultSearchEngine);

            if (searchEngines != null)
            {
                // A BindingSource over a Dictionary exposes KeyValuePair items, which is why the
                // display and value members are "Key" and "Value".
                this.cmbSearchEngines.DataSource = new BindingSource(searchEngines, null);
                this.cmbSearchEngines.DisplayMember = "Key";
                this.cmbSearchEngines.ValueMember = "Value";
                // The ContainsKey guard avoids a KeyNotFoundException when the reported default
                // engine is not in the list. In that case the combo keeps its own initial
                // selection.
                if (searchEngines.Count > 0 && searchEngines.ContainsKey(DefaultSearchEngine))
                {
                    // A fresh KeyValuePair still selects the matching list entry, because
                    // KeyValuePair equality compares both the key and the value.
                    KeyValuePair<string, cSearchengineDetail> defSearch = new KeyValuePair<string, cSearchengineDetail>(DefaultSearchEngine, searchEngines[DefaultSearchEngine]);
                    this.cmbSearchEngines.SelectedItem = defSearch;
                }
            }
            #endregion

            this.tvList.ExpandAll();

            if (this.tvList.Nodes.Count > 0)
            {
                // This runs after ExpandAll so the list scrolls back to the first node, normally
                // the default browser.
                this.tvList.Nodes[0].EnsureVisible();
            } 
            
            if (this.infectionCount > 0)
            {
                // When btnCleanInfections is shown, btnApply sits 10 px to its left. When it is hidden,
                // btnApply is right-aligned to btnCleanInfections's right edge. Example: Left=400,
                // Width=80, other width 75 gives 315 when shown and 405 when hidden.
                this.btnApply.Left = this.btnCleanInfections.Left - this.btnApply.Width - 10;
                this.btnCleanInfections.Visible = true;
            }
            else
            {
                this.btnApply.Left = this.btnCleanInfections.Left + (this.btnCleanInfections.Width - this.btnApply.Width);
                this.btnCleanInfections.Visible = false;
            }

            // btnApply always starts disabled after loading.
            this.btnApply.Enabled = false;
            if (!string.IsNullOrEmpty(text))
            {
                // The progress display is closed before the message box so it does not stay over
                // the dialog. The finally block calls Progress_Close again.
                Progress_Close();
                // The worker's text is placed on a new line inside the $BLOCKIA$ message.
                MessageBoxEx.Show(this, string.Format(ScanEngine.Core.cResourceManager.LoadString("$BLOCKIA$"), System.Environment.NewLine + text), ScanEngine.cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }

            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("frmAddonsNewUI.cs", "backgroundWorker1_RunWorkerCompleted", ex.Message);
            }
            finally
            {
                this.Progress_Close();
            }
        }
        #endregion Backgorund Thread to load the Addon details
        
        #region WhiteList Database Functions
        /// <summary>
        /// Fills dataTable1 from the WHITELIST table. Returns true only when the table exists and
        /// the fill completes. A missing database file is first created empty, so a new install
        /// returns false without an error. Exceptions are logged and also give false.
        /// </summary>
        public bool LoadWhiteListDatabase()
        {
            bool _tableExists = false;
            cData oData = new cData();

            try
            {
                oData.DatabaseName = cBrowserCleanerGlobal.m_AddonWhitelistFileName;

                oData.DatabasePath = cBrowserCleanerGlobal.m_AddonWhitelistPath;

                oData.Password = string.Empty;

                oData.UserName = string.Empty;

                if (!oData.IsDatabaseExists())
                {
                    //Create a husk DB
                    oData.CreateDatabase();
                }

                // If the database cannot be opened, nothing is read and the method returns false.
                if (oData.OpenDatabase())
                {
                    const string cWhitelist = "WHITELIST";

                    if (oData.IsTableExists(cWhitelist))
                    {
                       
                        // SQLite matches table names case-insensitively, so WhiteList here reads
                        // the WHITELIST table checked above. Fill adds rows to whatever dataTable1
                        // already holds.
                        System.Data.SQLite.SQLiteDataAdapter oDataAdapter = new System.Data.SQLite.SQLiteDataAdapter("SELECT * FROM WhiteList", oData.oSQLiteConnection);
                        oDataAdapter.Fill(this.dataTable1);
                        _tableExists = true;
                    }
                }
            }
            catch (Exception err)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("frmAddonsNewUI.cs", "LoadWhiteListDatabase", err.Message);
            }
            finally
            {
                // The connection is closed and oData disposed only when the connection is still
                // open.
                if (oData.oSQLiteConnection != null && oData.oSQLiteConnection.State == System.Data.ConnectionState.Open)
                {
                    oData.oSQLiteConnection.Close();
                    oData.Dispose();
                    oData = null;
                }
            }
            return _tableExists;
        }
        #endregion WhiteList Database Functions

        #region Safelist Database Functions
        /// <summary>
        /// Same flow as LoadWhiteListDatabase, but reads the SAFELIST table into dataTable2.
        /// </summary>
        public bool LoadSafeListDatabase()
        {
            bool _tableExists = false;
            cData oData = new cData();

            try
            {
                // Uses the same file name and path as the whitelist, so both tables are looked up
                // in one database file.
                oData.DatabaseName = cBrowserCleanerGlobal.m_AddonWhitelistFileName;

                oData.DatabasePath = cBrowserCleanerGlobal.m_AddonWhitelistPath;

                oData.Password = string.Empty;

                oData.UserName = string.Empty;

                if (!oData.IsDatabaseExists())
                {
                    //Create a husk DB
                    oData.CreateDatabase();
                }

                if (oData.OpenDatabase())
                {
                    const string cSafelist = "SAFELIST";

                    if (oData.IsTableExists(cSafelist))
                    {
                        System.Data.SQLite.SQLiteDataAdapter oDataAdapter = new System.Data.SQLite.SQLiteDataAdapter("SELECT * FROM SAFELIST", oData.oSQLiteConnection);
                        // Fill adds rows to whatever dataTable2 already holds.
                        oDataAdapter.Fill(this.dataTable2);
                        _tableExists = true;
                    }
                }
            }
            catch (Exception err)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("frmAddonsNewUI.cs", "LoadSafeListDatabase", err.Message);
            }
            finally
            {
                if (oData.oSQLiteConnection != null && oData.oSQLiteConnection.State == System.Data.ConnectionState.Open)
                {
                    oData.oSQLiteConnection.Close();
                    oData.Dispose();
                    oData = null;
                }
            }
            return _tableExists;
        }
        #endregion Safelist Database Functions
    }
}
