using System.Linq;
using Evtaria.Common.Text;
using System.Web.UI.WebControls;
using System.Drawing;

namespace Evtaria.Web.UI
{
    public class WebDisplayTextMeasurer
    {
        #region private definitions

        private string m_strAutoCellTextWidthCalculationFontFamily = "Tahoma";
        private float m_fAutoCellTextWidthCalculationFontSize = 8f;

        private Font m_fontUser = null;
        private Bitmap m_fontImage = null;
        private Graphics m_fontGraphics = null; 

	    #endregion

        #region Properties

        public string AutoCellTextWidthCalculationFontFamily
        {
            get { return m_strAutoCellTextWidthCalculationFontFamily; }
            set { m_strAutoCellTextWidthCalculationFontFamily = value; }
        }

        /// <summary>
        /// Sets the font size for calculating the text string width for auto cut/add brackets functionality.
        /// </summary>
        public float AutoCellTextWidthCalculationFontSize
        {
            get { return m_fAutoCellTextWidthCalculationFontSize; }
            set { m_fAutoCellTextWidthCalculationFontSize = value; }
        } 
        #endregion

        public WebDisplayTextMeasurer()
        {
        }

        /// <summary>
        /// Shortens strText until its measured width fits columnWidth, replacing the tail with
        /// "..."; returns true and the full text as tooltip when it was cut. Texts of three
        /// characters or fewer are never cut.
        /// </summary>
        public bool CutText(ref string strText, out string strToolTip, Unit columnWidth)
        {

            // Initialize Font and Graphics instance only once and for the life time of ListView page
            if (m_fontUser == null)
            {
                // Font and drawing surface are created on first use, so font family and size
                // changes after the first call have no effect.
                m_fontUser = new Font(m_strAutoCellTextWidthCalculationFontFamily, m_fAutoCellTextWidthCalculationFontSize);
                m_fontImage = new Bitmap(500, 24);
                m_fontGraphics = Graphics.FromImage(m_fontImage);

            }

            // FIRST SET THE TOOLTIP, later we might change the strText but not the tooltip
            strToolTip = strText;
            // Create local copies instead of using parameters because later we might replace the text variable
            // which may cause some troubles with other logic in here.
            string strCurrentText = strText;

            // Start with the original text.
            // Check if the strCurrentText has spermitted length
            if (strCurrentText.Length > 3)
            {
                // ## CALCULATE THE STRING WIDTH
                bool bEnoughText = true; // This becomes false when cut character array length is not enough.
                bool bTextOK = true;

                do
                {
                    SizeF size = m_fontGraphics.MeasureString(strCurrentText, m_fontUser);
                    // if the Text size is zero length no need to cut it
                    if (!size.IsEmpty)
                    {

                        // Only the numeric unit value is compared with the measured width, so the
                        // column width is taken as pixels.
                        if (size.Width > columnWidth.Value)
                        {
                            bTextOK = false;
                            bEnoughText = false;
                            // Cut the original text string from last position minus 3 chars
                            // and finally add three dots like this "..." to stress it is cutted
                            strCurrentText = StringHelper.SafeSubstring(strCurrentText, 0, strCurrentText.Length - 4) + "...";
                        }
                        else
                        {
                            // width is ok so no need to cut.
                            bEnoughText = true;
                        }
                    }

                }
                while (!bEnoughText && strCurrentText.Length > 4);

                // Finally if everything is ok set strText to be the cutted one.
                if (!bTextOK)
                {
                    // strText is what we cutted
                    strText = strCurrentText;
                    return true;
                }

            }
            // Text was not cut
            return false;
        }

        // Destructor
        ~WebDisplayTextMeasurer()
        {
            if (m_fontUser != null)
            {
                try
                {
                    m_fontUser.Dispose();
                    m_fontImage.Dispose();
                    m_fontGraphics.Dispose();
                }
                catch
                {
                    // Do nothing..
                } 
            }
        }

    }
}
