/*
 * Builds JavaScript source text that recreates web show formats and their dependencies on the
 * client. The show-format constructor emits a CWebShowFormat call, and GetJSArray writes its
 * dependency groups as nested arrays. The item delegate turns each dependency into a
 * CWebShowDependeny call. For example, visibility 5, default 1, one group with A=x and row id "r1"
 * give new CWebShowFormat(5,1,[[new CWebShowDependeny('A', 'x')]],'r1').
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Evtaria.Configuration.Items;

namespace Evtaria.Web.UI.Controls.ConfigurationControl
{
    public class JSHelper
    {
        public string GetJSCodeContructor(WebShowFormat.ShowFormats defaultShowFormat, string strConfigItemRowId, WebShowFormat webShowFormat)
        {
            // create webShowDependencyGroup JSArray
            string strVisibility = Convert.ToString((int)webShowFormat.Visibility);
            string strDefaultShowFormat = Convert.ToString((int)defaultShowFormat);
            // Items that are not WebShowDependency objects become empty text, which leaves only
            // their separating comma in the array.
            GetObjectStringDelegate getItemDelegate = delegate(object objItem)
            {
                string strItem = "";
                if (objItem is WebShowDependency)
                {
                    strItem = GetJSCodeContructor(objItem as WebShowDependency);
                }
                return strItem;
            };

            string strWebShowDependencyGroups = GetJSArray(webShowFormat.WebShowDependencyGroups, getItemDelegate);

            string strParamName = strConfigItemRowId;
            return string.Format("new CWebShowFormat({0},{1},{2},'{3}')", strVisibility, strDefaultShowFormat, strWebShowDependencyGroups, strParamName);
        }


        public string GetJSCodeContructor(WebShowDependency webShowDependencyParamValue)
        {
            if (webShowDependencyParamValue is WebShowDependencyParamValue)
            {
                // The as-cast gives the expression the subclass type, so this calls the
                // WebShowDependencyParamValue overload instead of recursing. Other dependency
                // types throw, and the exception propagates out of GetJSArray.
                return GetJSCodeContructor(webShowDependencyParamValue as WebShowDependencyParamValue);
            }
            else
            {
                throw (new NotSupportedException("This type of WebShowDependency is not supported"));
            }
        }

        public string GetJSCodeContructor(WebShowDependencyParamValue webShowDependencyParamValue)
        {
            return string.Format("new CWebShowDependeny('{0}', '{1}')", webShowDependencyParamValue.DependOnParamName, webShowDependencyParamValue.DependOnParamValue);
        }

        public delegate string GetObjectStringDelegate(object objItem);
        public string GetJSArray(IEnumerable baseItems, GetObjectStringDelegate getItemDelegate)
        {
            StringBuilder sb = new StringBuilder();
            GetJSArray(sb, baseItems, getItemDelegate);
            return sb.ToString();
        }

        /// <summary>
        /// Nested enumerables become nested brackets written into the same builder, and an empty
        /// sequence gives "[]". Without a delegate, non-enumerable items add nothing but commas;
        /// for example, three items give "[,,]".
        /// </summary>
        public void GetJSArray(StringBuilder sb, IEnumerable baseItems, GetObjectStringDelegate getItemDelegate)
        {
            // Start Array
            sb.Append("[");

            int count = 0;
            foreach (object item in baseItems)
            {
                if (count > 0)
                {
                    sb.Append(",");
                }
                // if enumeratable call method recusivly
                if (item is IEnumerable)
                {
                    GetJSArray(sb, item as IEnumerable, getItemDelegate);
                }
                else
                {
                    if (getItemDelegate != null)
                    {
                        string strItem = getItemDelegate(item);
                        sb.Append(strItem);
                    }
                }
                count++;
            }

            // end array
            sb.Append("]");
        }
    }
}
