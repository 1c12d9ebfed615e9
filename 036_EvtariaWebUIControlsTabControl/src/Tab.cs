using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using Evtaria.Web.UI.Controls.TabControl;

namespace Evtaria.Web.UI.Controls.TabControl
{
    /// <summary>
    /// Plain data holder for one tab. The control reads it on every build and may set ID to Name
    /// when ID is empty.
    /// </summary>
    public class Tab
    {
        private string m_strName = "";
        private bool m_bEnabled = true;
        private string m_strTooltip = "";
        private string m_strImageUrl = "";
        /// <summary>
        /// A new tab is 10 pixels wide unless a width is given.
        /// </summary>
        private Unit m_Width = new Unit(10, UnitType.Pixel);
        /// <summary>
        /// Empty means "use the name". The first build sets it to Name for good.
        /// </summary>
        private string m_strID = "";
        /// <summary>
        /// Controls shown in the tab's content area. The list is created here and cannot be
        /// replaced, only changed.
        /// </summary>
        private List<Control> m_Controls = new List<Control>();
		
		/// <summary>
        /// Used to store custom information in this tab
        /// </summary>
        public object Tag { get; set; }

        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public Tab()
        {
        }

        /// <summary>
        /// Constructor with the name of the tab, the path og an image and a message string
        /// </summary>
        /// <param name="strName">The name of the tab</param>
        /// <param name="strImageUrl">Path to the image</param>
        /// <param name="strTooltip">The message string</param>
        public Tab(string strName, string strImageUrl, string strTooltip)
        {
            // Width keeps its 10 pixel default with this constructor.
            Name = strName;
            Tooltip = strTooltip;
            ImageUrl = strImageUrl;
        }

        /// <summary>
        /// Constructor with the name of the tab, the path og an image and a message string and a specific width
        /// </summary>
        /// <param name="strName">The name of the tab</param>
        /// <param name="strImageUrl">Path to the image</param>
        /// <param name="strTooltip">The message string</param>
        /// <param name="width">The static width of the tab</param>
        public Tab(string strName, string strImageUrl, string strTooltip, Unit width)
        {
            Name = strName;
            Tooltip = strTooltip;
            ImageUrl = strImageUrl;
            Width = width;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Here you can set or obtain the name of the tab
        /// </summary>
        public string Name
        {
            get => m_strName;
            set => m_strName = value;
        }

        /// <summary>
        /// Gets or sets if this tab is enabled for mouse clicking (and changing the selection of the tab control)
        /// </summary>
        public bool Enabled
        {
            get => m_bEnabled;
            set => m_bEnabled = value;
        }

        /// <summary>
        /// Here you can set or obtain the tooltip of the tab
        /// </summary>
        public string Tooltip
        {
            get => m_strTooltip;
            set => m_strTooltip = value;
        }

        /// <summary>
        /// Here you can set or obtain the path to the image that the tab uses
        /// </summary>
        public string ImageUrl
        {
            get => m_strImageUrl;

            set => m_strImageUrl = value;
        }

        /// <summary>
        /// Here you can set and obtain the static width of the tab
        /// </summary>
        public Unit Width
        {
            get => m_Width;

            set => m_Width = value;
        }

        /// <summary>
        /// Here you can set the ID which will be the client ID in the rendered web page and identifies the tab uniquely.
        /// Default is the name which should be unique, but in the case you have more than one tab per page with the same names you should give unique IDs
        /// </summary>
        public string ID
        {
            get => m_strID;
            set => m_strID = value;
        }

        /// <summary>
        /// Here you can access the sub controls of the tab
        /// </summary>
        public List<Control> Controls
        {
            // The control moves these controls into its own content cell or view, so adding them
            // somewhere else in between changes their parent.
            get => m_Controls;
        }

        #endregion

    }
}
