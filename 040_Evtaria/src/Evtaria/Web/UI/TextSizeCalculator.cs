using System;
using System.Drawing;
using System.Web.UI.WebControls;

namespace Evtaria.Web.UI
{
    /// <summary>
    /// Measures text in a font, and shortens a text with "..." until it fits a width, such as
    /// the width of a grid column.
    /// </summary>
    public class TextSizeCalculator : IDisposable
    {
        private const string ELLIPSIS = "...";

        private static TextSizeCalculator m_default;
        private static readonly object m_lockDefault = new object();

        private readonly object m_lockGraphics = new object();
        private Font m_font;
        private Bitmap m_bitmap;
        private Graphics m_graphics;

        public TextSizeCalculator(string strFontFamily, float fFontSize)
        {
            m_font = new Font(strFontFamily, fFontSize, GraphicsUnit.Pixel);
            m_bitmap = new Bitmap(1, 1);
            m_graphics = Graphics.FromImage(m_bitmap);
        }

        /// <summary>
        /// Tahoma 11px, the font of the portal's tables.
        /// </summary>
        public static TextSizeCalculator Default
        {
            get
            {
                lock (m_lockDefault)
                {
                    if (m_default == null)
                        m_default = new TextSizeCalculator("Tahoma", 11.0f);
                    return m_default;
                }
            }
        }

        public SizeF MeasureString(string strText)
        {
            lock (m_lockGraphics)
                return m_graphics.MeasureString(strText ?? "", m_font);
        }

        /// <summary>
        /// Gives in strDisplayText the text, shortened with "..." where it is wider than fWidth,
        /// and returns the size of that.
        /// </summary>
        public SizeF MeasureString(string strText, float fWidth, out string strDisplayText)
        {
            strDisplayText = GetTextToFit(strText, fWidth);
            return MeasureString(strDisplayText);
        }

        public string GetTextToFit(string strText, float fWidth)
        {
            if (String.IsNullOrEmpty(strText) || fWidth <= 0 || MeasureString(strText).Width <= fWidth)
                return strText;
            int nLength = strText.Length;
            while (nLength > 0 && MeasureString(strText.Substring(0, nLength) + ELLIPSIS).Width > fWidth)
                nLength--;
            return strText.Substring(0, nLength) + ELLIPSIS;
        }

        /// <summary>
        /// Fits the text to the width of the grid's column, less nOffset pixels where it is
        /// negative (the cell's padding); a column without a width in pixels keeps the text.
        /// </summary>
        public string GetTextToFit(GridView gridView, int nColumnIndex, string strText, int nOffset)
        {
            Unit width = Unit.Empty;
            if (gridView != null && nColumnIndex >= 0 && nColumnIndex < gridView.Columns.Count)
            {
                width = gridView.Columns[nColumnIndex].ItemStyle.Width;
                if (width.IsEmpty)
                    width = gridView.Columns[nColumnIndex].HeaderStyle.Width;
            }
            if (width.IsEmpty || width.Type != UnitType.Pixel)
                return strText;
            return GetTextToFit(strText, (float)width.Value + nOffset);
        }

        public string GetTextToFit(GridView gridView, int nColumnIndex, string strText)
        {
            return GetTextToFit(gridView, nColumnIndex, strText, 0);
        }

        public string GetTextToFit(GridView gridView, int nColumnIndex, string strText, int nOffset, out string strLabelText)
        {
            strLabelText = GetTextToFit(gridView, nColumnIndex, strText, nOffset);
            return strLabelText;
        }

        public string GetTextToFit(GridView gridView, int nColumnIndex, string strText, out string strLabelText)
        {
            return GetTextToFit(gridView, nColumnIndex, strText, 0, out strLabelText);
        }

        public void Dispose()
        {
            // The shared default calculator stays for the application's lifetime.
            if (this == m_default)
                return;
            lock (m_lockGraphics)
            {
                if (m_graphics != null)
                {
                    m_graphics.Dispose();
                    m_bitmap.Dispose();
                    m_font.Dispose();
                    m_graphics = null;
                }
            }
        }
    }
}
