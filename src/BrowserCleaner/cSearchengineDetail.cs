/*
 * Holds the display data for one search engine entry: a display name, a favicon image and a key
 * string. Each value sits in a backing field behind a plain get/set property.
 */
using System.Windows.Forms;
using System.Web.Security;
using System.Web;
using System.Drawing;
namespace BrowserCleaner
{
    public class cSearchengineDetail
    {

#region " Class Variable Declaration ""

        private string _DisplayName;
        private System.Drawing.Image _FavIconImage;
        private string _SearchEngineKey;
#endregion

#region " Property Declaration "

        public string DisplayName
        {

            get { return _DisplayName; }
            set { _DisplayName = value; }
        }

        public System.Drawing.Image FavIconImage
        {
            get { return _FavIconImage; }
            set { _FavIconImage = value; }
        }

        public string SearchEngineKey
        {
            get { return _SearchEngineKey; }
            set { _SearchEngineKey = value; }
        }
#endregion
        public cSearchengineDetail()
        {
            
            // Both strings start empty rather than null. FavIconImage is not set here, so it stays
            // null until a caller assigns one.
            DisplayName = string.Empty;
            SearchEngineKey = string.Empty;
        }

    }

}
