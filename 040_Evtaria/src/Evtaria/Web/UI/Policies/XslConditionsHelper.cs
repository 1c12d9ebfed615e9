/*
 * Copies UI input onto an XslCondition, leaving each property unchanged where its input is empty.
 */
using System;

using Resources;
using Evtaria.Xml.Xsl;

namespace Evtaria.Web.UI.Policies
{
    public static class XslConditionsHelper
    {
        #region Methodes

        /// <summary>
        /// Sets the type first because the other overload chooses its Element2 handling from
        /// condition.Type; returns false only for a null condition, and a null or empty strType
        /// keeps the current type.
        /// </summary>
        public static bool UpdateCondition(XslCondition condition, string strElement1, string strElement2, string strType, bool bSetElement2WhenEmpty)
        {
            if (condition == null)
            {
                return false;
            }

            if (strType != null && strType.Length > 0)
            {
                condition.SetConditionType(strType);
            }

            return UpdateCondition(condition, strElement1, strElement2, bSetElement2WhenEmpty);

        }//end method 'UpdateCondition'

        /// <summary>
        /// Has no null check of its own and otherwise always returns true; a null or empty
        /// strElement1 leaves Element1 unchanged.
        /// </summary>
        public static bool UpdateCondition(XslCondition condition, string strElement1, string strElement2, bool bSetElement2WhenEmpty)
        {
            if (strElement1 != null && strElement1.Length > 0)
            {
                condition.Element1 = strElement1;
            }

            if (strElement2 != null && strElement2.Length > 0)
            {
                if (
                    condition.Type == XslCondition.ConditionType.ConText
                    || condition.Type == XslCondition.ConditionType.ConIText
                    || condition.Type == XslCondition.ConditionType.ConRegExp
                )
                {
                    // For these three types a non-integer Element2 is replaced by 0, since
                    // TryParse leaves nTmp at 0: "abc" becomes "0", while "12" stays "12".
                    int nTmp = 0;

                    if (!int.TryParse(strElement2, out nTmp))
                    {
                        strElement2 = nTmp.ToString();
                    }
                }
                condition.Element2 = strElement2;
            }
            else if (bSetElement2WhenEmpty && strElement2 != null)
            {
                // An empty string is written only when bSetElement2WhenEmpty is set; a null
                // Element2 is never written.
                condition.Element2 = strElement2;
            }

            return true;

        }//end method 'UpdateCondition'



        #endregion

    }//end class
}//end namespace
