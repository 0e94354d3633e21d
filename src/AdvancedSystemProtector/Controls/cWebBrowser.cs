using System.Collections.Generic;
using IfacesEnumsStructsClasses;

namespace System.Windows.Forms
{
    /// <summary>
    /// The main window's page control. Mono's WebBrowser has no page engine: a page it is given never
    /// starts loading, its ReadyState stays Uninitialized, DocumentCompleted never comes and Document
    /// stays null. Here such a page counts as loaded, DocumentCompleted is raised for it as an engine
    /// would after the load, and Document is a page without a script engine (cPage). With an engine
    /// the control is WebBrowser as it is.
    /// </summary>
    public class cWebBrowser : WebBrowser
    {
        private readonly cPage m_oPage = new cPage();

        public new string DocumentText
        {
            get { return base.DocumentText; }
            set
            {
                base.DocumentText = value;
                if (base.ReadyState == WebBrowserReadyState.Uninitialized)
                {
                    BeginInvoke(new MethodInvoker(() => OnDocumentCompleted(new WebBrowserDocumentCompletedEventArgs(new Uri("about:blank")))));
                }
            }
        }

        public new WebBrowserReadyState ReadyState
        {
            get { return base.ReadyState == WebBrowserReadyState.Uninitialized ? WebBrowserReadyState.Complete : base.ReadyState; }
        }

        public new dynamic Document
        {
            get { return (object)base.Document ?? m_oPage; }
        }

        /// <summary>
        /// A page with no script engine: its elements are made when first asked for by id or tag and
        /// keep what is set on them; a script call runs nothing and returns null. Calls are kept in
        /// ScriptCalls (name and arguments).
        /// </summary>
        public class cPage : IHTMLDocument2
        {
            private readonly Dictionary<string, cElement> m_dElements = new Dictionary<string, cElement>();
            public readonly List<KeyValuePair<string, object[]>> ScriptCalls = new List<KeyValuePair<string, object[]>>();

            public object InvokeScript(string sName)
            {
                return InvokeScript(sName, new object[0]);
            }

            public object InvokeScript(string sName, object[] args)
            {
                ScriptCalls.Add(new KeyValuePair<string, object[]>(sName, args));
                return null;
            }

            public cElement GetElementById(string sId)
            {
                if (!m_dElements.ContainsKey(sId))
                {
                    m_dElements[sId] = new cElement();
                }
                return m_dElements[sId];
            }

            public cElement[] GetElementsByTagName(string sTag)
            {
                return new cElement[] { GetElementById("<" + sTag + ">") };
            }

            public cPage DomDocument { get { return this; } }

            public IHTMLStyleSheet createStyleSheet(string sHref, int nIndex)
            {
                return new cElement();
            }

            public cElement CreateElement(string sTag)
            {
                return new cElement();
            }
        }

        public class cElement : IHTMLScriptElement, IHTMLStyleSheet
        {
            public readonly Dictionary<string, string> Attributes = new Dictionary<string, string>();
            public string Style { get; set; }
            public string text { get; set; }
            public object DomElement { get { return this; } }

            public string cssText { get; set; }

            public void SetAttribute(string sName, string sValue)
            {
                Attributes[sName] = sValue;
            }

            public string GetAttribute(string sName)
            {
                string sValue;
                bool bSet = Attributes.TryGetValue(sName, out sValue);
                // A check box's "checked" reads back as a page engine gives it: "True" or "False"
                // (set with "checked" ticks it, with "" clears it).
                if (sName == "checked")
                    return (bSet && sValue != string.Empty && !sValue.Equals("false", StringComparison.OrdinalIgnoreCase)).ToString();
                return bSet ? sValue : string.Empty;
            }
        }
    }
}
