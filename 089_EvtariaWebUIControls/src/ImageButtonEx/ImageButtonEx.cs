/*
 * An image button that carries one arbitrary object of caller data through its Tag property.
 */
using System.Web.UI.WebControls;

namespace Evtaria.Web.UI.Controls.ImageButtonEx
{
    public class ImageButtonEx : ImageButton
    {
        private object m_tag;
        
        public object Tag
        {
            get { return m_tag; }
            set { m_tag = value; }
        }
    }
}
