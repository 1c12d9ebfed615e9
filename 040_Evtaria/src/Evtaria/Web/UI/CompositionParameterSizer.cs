/*
 * Measures text strings by passing them to a TextSizeCalculator that is built with the fixed
 * Tahoma and size 11 settings. The calculator is created lazily on first use and then held in a
 * field. Dispose releases it, after which the next measurement builds a new one.
 */
namespace Evtaria.Web.UI
{
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Web.UI;


    public class CompositionParameterSizer : IDisposable
    {
        public const string FONT_FAMILY = "Tahoma";
        public const float TEXT_MARGIN = 6f;
        public const float FONT_SIZE = 11f;

        private TextSizeCalculator m_textSizeCalculator = null;


        public TextSizeCalculator TextSizeCalc
        {
            get
            {
                if (m_textSizeCalculator == null)
                {
                    m_textSizeCalculator = new TextSizeCalculator(CompositionParameterSizer.FONT_FAMILY, CompositionParameterSizer.FONT_SIZE);
                }

                return m_textSizeCalculator;
            }
        }

        ~CompositionParameterSizer()
        {
            Dispose();
        }

        public void Dispose()
        {
            if (m_textSizeCalculator != null)
            {
                m_textSizeCalculator.Dispose();
                // Clearing the field makes a second Dispose call do nothing, and lets TextSizeCalc
                // create a fresh calculator later.
                m_textSizeCalculator = null;
            }
        }


        public SizeF MeasureString(string strText)
        {
            // Each call goes through the property, so the calculator is created here if nothing
            // has been measured yet.
            return TextSizeCalc.MeasureString(strText);
        }
    }
}
