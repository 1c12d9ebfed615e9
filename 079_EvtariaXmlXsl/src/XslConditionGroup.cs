using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using Evtaria.Common.Text;

namespace Evtaria.Xml.Xsl
{
    /// <summary>
    /// Holds a list of XslConditions
    /// </summary>
    [Serializable]
    public class XslConditionGroup : ArrayList
    {
        #region Members

        private const int ID_START_VALUE = 1;
        private const int LAYER_START_VALUE = 0;

        private LinkType m_LinkType = LinkType.and;

        private int m_nConditionCount = 0;
        private int m_nID = 0;
        private bool m_bIsVisible = false;
        private int m_nLayer = LAYER_START_VALUE;

        private XslConditionGroup m_myConditionGroup = null;

        #endregion

        #region Public Api

        /// <summary>
        /// Gets or sets the conditions link types.
        /// </summary>
        public LinkType ConditionsLinkType
        {
            get
            {
                return this.m_LinkType;
            }
            set
            {
                this.m_LinkType = value;
            }
        }

        /// <summary>
        /// Gets or sets the condition count.
        /// </summary>
        /// <value>The condition count.</value>
        public int ConditionCount
        {
            get
            {
                return this.m_nConditionCount;
            }
            set
            {
                this.m_nConditionCount = value;
            }
        }

        /// <summary>
        /// Gets or sets the ID.
        /// </summary>
        /// <value>The ID.</value>
        public int ID
        {
            get
            {
                return this.m_nID;
            }
            set
            {
                this.m_nID = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is visible.
        /// </summary>
        /// <value><c>true</c> if this instance is visible; otherwise, <c>false</c>.</value>
        public bool IsVisible
        {
            get
            {
                return this.m_bIsVisible;
            }
            set
            {
                this.m_bIsVisible = value;
            }
        }

        /// <summary>
        /// Gets or sets the condition Layer.
        /// </summary>
        public int Layer
        {
            get
            {
                return this.m_nLayer;
            }
            set
            {
                this.m_nLayer = value;
            }
        }

        /// <summary>
        /// Gets or sets the group.
        /// </summary>
        /// <value>The group.</value>
        public XslConditionGroup Group
        {
            get
            {
                return this.m_myConditionGroup;
            }
            set
            {
                this.m_myConditionGroup = value;
            }
        }

        /// <summary>
        /// Parses the specified conditional statement.
        /// </summary>
        /// <param name="strConditions">The conditions as string</param>
        /// <returns>returns a XslConditionGroup</returns>
        public static XslConditionGroup Parse(string strConditions)
        {
            // Both counters start at 1 and are shared by reference across every recursion level,
            // so IDs increase in the order items appear in the text and never repeat within one
            // parse. Conditions and groups are numbered separately, and the root group always gets
            // ID 1.
            int nTotalConditionCount = ID_START_VALUE;
            int nTotalConditionsCount = ID_START_VALUE;
            return ParseCondition(strConditions, ref nTotalConditionCount, ref nTotalConditionsCount, LAYER_START_VALUE, false);
        }

        /// <summary>
        /// Converts the XslConditionGroup to a string that represents valid XSL condition statements.
        /// </summary>
        /// <param name="bRemoveEmptyConditions">bRemoveEmptyConditions</param>
        /// <returns>returns a string</returns>
        public string ToString(bool bRemoveEmptyConditions)
        {
            return ToString(bRemoveEmptyConditions, false);
        }

        /// <summary>
        /// Converts the XslConditionGroup to a string that represents valid XSL condition statements.
        /// </summary>
        /// <param name="bRemoveEmptyConditions">if set to <c>true</c> [b remove empty conditions].</param>
        /// <param name="bReturnFinalValidXsl">if set to <c>true</c> [b return final valid XSL].</param>
        /// <returns>returns a string</returns>
        public string ToString(bool bRemoveEmptyConditions, bool bReturnFinalValidXsl)
        {
            // This removal changes the list itself, not just the output, and it applies only to
            // direct conditions. Nested groups do their own removal when they are written out
            // below.
            if (bRemoveEmptyConditions)
            {
                this.RemoveEmptyConditions();
            }

            string returnValue = "";
            string strConditionsTemp = "";
            int i = 0;
            foreach (Object obj in this)
            {
                // An exact type check is used, so a subclass of either type is written out as
                // nothing.
                if (obj.GetType() == typeof(XslCondition))
                {
                    strConditionsTemp = (obj as XslCondition).ToString(bReturnFinalValidXsl);
                    if (strConditionsTemp.Length > 0)
                    {
                        // The last item is written without a trailing link word. Every other item
                        // is followed by " and " or " or ".
                        if (i == this.Count - 1)
                        {
                            // last condition in the current group - no linktype
                            returnValue += string.Format("{0}", strConditionsTemp);
                        }
                        else
                        {
                            // not last - with linktype
                            returnValue += string.Format("{0} {1} ", strConditionsTemp, this.ConditionsLinkType.ToString());
                        }
                    }
                    else if (i == this.Count - 1)
                    {
                        // The last item produced no text, so the link word left behind by the
                        // previous item is removed. "a and " becomes "a".
                        returnValue = this.CutLastConditionLinkType(returnValue);
                    }
                }
                else if (obj.GetType() == typeof(XslConditionGroup))
                {
                    XslConditionGroup conditionGroup = obj as XslConditionGroup;

                    // An empty group is skipped, but i still advances so the index keeps
                    // matching the position of later items.
                    if (conditionGroup.Count == 0)
                    {
                        // important
                        if (i == this.Count - 1)
                        {
                            returnValue = this.CutLastConditionLinkType(returnValue);
                        }
                        i++;
                        continue;
                    }

                    if (i == this.Count - 1)
                    {
                        // last condition in the current group - no linktype
                        strConditionsTemp = conditionGroup.ToString(bRemoveEmptyConditions, bReturnFinalValidXsl);
                        if (strConditionsTemp.Length > 0)
                        {
                            // Nested groups are wrapped in brackets, which is what makes the
                            // output parse back into the same nesting.
                            returnValue += string.Format("({0})", strConditionsTemp);
                        }
                        else
                        {
                            // Same trailing-link cleanup as for an empty last condition.
                            returnValue = this.CutLastConditionLinkType(returnValue);
                        }
                    }
                    else
                    {
                        // not last condition in the current group - with linktype
                        strConditionsTemp = conditionGroup.ToString(bRemoveEmptyConditions, bReturnFinalValidXsl);
                        if (strConditionsTemp.Length > 0)
                        {
                            returnValue += string.Format("({0}) {1} ", strConditionsTemp, this.ConditionsLinkType.ToString());
                        }
                    }
                }
                i++;
            }

            return returnValue;
        }

        /// <summary>
        /// Cuts the last condition linkage.
        /// </summary>
        /// <param name="strConditions">String of conditions</param>
        /// <returns>Returns the conditions without the last linkage</returns>
        private string CutLastConditionLinkType(string strConditions)
        {
            string newReturnValue = strConditions;
            // Only the last occurrence of the spaced link word is cut, together with everything
            // after it. With no occurrence the text is returned unchanged.
            int i = strConditions.LastIndexOf(string.Format(" {0} ", this.ConditionsLinkType.ToString()));
            if (i != -1)
            {
                newReturnValue = strConditions.Remove(i);
            }
            return newReturnValue;
        }

        /// <summary>
        /// Insert the specified object at the first position.
        /// </summary>
        /// <param name="value">The object to insert at the first position.</param>
        public void InsertOnTop(Object value)
        {
            // An empty list goes through Add, which also sets the parent link, so the item gets
            // its Group in both branches.
            if (this.Count == 0)
            {
                this.Add(value);
                return;
            }

            if (value is XslCondition)
            {
                (value as XslCondition).Group = this;
            }
            else if (value is XslConditionGroup)
            {
                (value as XslConditionGroup).Group = this;
            }

            this.Insert(0, value);
        }

        /// <summary>
        /// Adds an object to the end of the System.Collections.ArrayList.
        /// </summary>
        /// <param name="value">The Object to be added to the end of the System.Collections.ArrayList. The value can be null.</param>
        /// <returns>
        /// The System.Collections.ArrayList index at which the value has been added.
        /// </returns>
        public override int Add(Object value)
        {
            // Adding an item always makes this group its parent. Moving an item by adding it
            // elsewhere therefore updates its Group automatically.
            if (value is XslCondition)
            {
                (value as XslCondition).Group = this;
            }
            else if (value is XslConditionGroup)
            {
                (value as XslConditionGroup).Group = this;
            }

            return base.Add(value);
        }

        /// <summary>
        /// Gets the condition by ID.
        /// </summary>
        /// <param name="nID">The ID.</param>
        /// <param name="bRecursive">if set to <c>true</c> search recursively.</param>
        /// <returns></returns>
        public XslCondition GetConditionByID(int nID, bool bRecursive)
        {
            foreach (Object obj in this)
            {
                if (obj.GetType() == typeof(XslCondition))
                {
                    XslCondition xslCond = obj as XslCondition;
                    if (xslCond.ID == nID)
                    {
                        return xslCond;
                    }
                    continue;
                }
                // Nested groups are searched only when recursion is asked for. The first match in
                // depth-first order is returned.
                if ((obj.GetType() == typeof(XslConditionGroup)) && bRecursive)
                {
                    XslCondition xslCond = (obj as XslConditionGroup).GetConditionByID(nID, bRecursive);
                    if (xslCond != null)
                    {
                        return xslCond;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the condition group by ID.
        /// </summary>
        /// <param name="nID">The ID.</param>
        /// <param name="bRecursive">if set to <c>true</c> search recursively.</param>
        /// <returns></returns>
        public XslConditionGroup GetConditionGroupByID(int nID, bool bRecursive)
        {
            foreach (Object obj in this)
            {
                if (obj.GetType() == typeof(XslConditionGroup))
                {
                    XslConditionGroup xslGroup = obj as XslConditionGroup;
                    if (xslGroup.ID == nID)
                    {
                        return xslGroup;
                    }
                    else
                    {
                        // This search always recurses, whatever the flag says. The root itself is
                        // never compared, only its descendants.
                        XslConditionGroup xslReturnGroup = xslGroup.GetConditionGroupByID(nID, bRecursive);
                        if (xslReturnGroup != null)
                        {
                            return xslReturnGroup;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the super condition group.
        /// </summary>
        /// <param name="nMinLayer">The min layer.</param>
        /// <returns></returns>
        public XslConditionGroup GetSuperConditionGroup(int nMinLayer)
        {
            // A requested layer deeper than this group cannot be reached by walking upward, so the
            // result is null.
            if (nMinLayer > this.Layer)
            {
                return null;
            }
            if (this.Layer == nMinLayer)
            {
                return this;
            }
            // Walks up through parents. This needs a parent chain that reaches a group at exactly
            // nMinLayer.
            return this.Group.GetSuperConditionGroup(nMinLayer);
        }

        /// <summary>
        /// Gets all conditions.
        /// </summary>
        /// <param name="bRecursive">if set to <c>true</c> search recursively.</param>
        /// <returns></returns>
        public XslCondition[] GetAllConditions(bool bRecursive)
        {
            List<XslCondition> listReturnValues = new List<XslCondition>();

            foreach (Object obj in this)
            {
                if (obj.GetType() == typeof(XslCondition))
                {
                    XslCondition xslCond = obj as XslCondition;
                    listReturnValues.Add(xslCond);
                    continue;
                }
                if (obj.GetType() == (typeof(XslConditionGroup)) && bRecursive)
                {
                    XslConditionGroup xslCondGroup = obj as XslConditionGroup;
                    listReturnValues.AddRange(xslCondGroup.GetAllConditions(bRecursive));
                }
            }

            return listReturnValues.ToArray();
        }

        /// <summary>
        /// Increment the layers of all conditions which are elements of the group.
        /// </summary>
        public void IncrementLayers()
        {
            // Only groups carry a layer. The layer of a condition is read from its Group, so
            // moving groups is enough.
            foreach (Object obj in this)
            {
                if (obj.GetType() == typeof(XslConditionGroup))
                {
                    XslConditionGroup xslGroup = obj as XslConditionGroup;
                    (obj as XslConditionGroup).Layer++;
                    xslGroup.IncrementLayers();
                }
            }
        }

        /// <summary>
        /// Decrement the layers of all conditions which are elements of the group.
        /// </summary>
        public void DecrementLayers()
        {
            foreach (Object obj in this)
            {
                if (obj.GetType() == typeof(XslConditionGroup))
                {
                    XslConditionGroup xslGroup = obj as XslConditionGroup;
                    (obj as XslConditionGroup).Layer--;
                    xslGroup.DecrementLayers();
                }
            }
        }

        /// <summary>
        /// Gets all condition ids.
        /// </summary>
        /// <param name="bRecursive">if set to <c>true</c> search recursively.</param>
        /// <returns></returns>
        public int[] GetAllConditionIDs(bool bRecursive)
        {
            List<int> listReturnValues = new List<int>();

            foreach (Object obj in this)
            {
                if (obj.GetType() == typeof(XslCondition))
                {
                    XslCondition xslCond = obj as XslCondition;
                    listReturnValues.Add(xslCond.ID);
                    continue;
                }
                if (obj.GetType() == (typeof(XslConditionGroup)) && bRecursive)
                {
                    XslConditionGroup xslCondGroup = obj as XslConditionGroup;
                    listReturnValues.AddRange(xslCondGroup.GetAllConditionIDs(bRecursive));
                }
            }

            return listReturnValues.ToArray();
        }

        /// <summary>
        /// Gets all condition ids of the specified Layer.
        /// </summary>
        /// <param name="nLayer">The Layer</param>
        /// <returns></returns>
        public int[] GetAllConditionIDs(int nLayer)
        {
            List<int> listReturnValues = new List<int>();

            foreach (Object obj in this)
            {
                if (obj.GetType() == typeof(XslCondition))
                {
                    XslCondition xslCond = obj as XslCondition;
                    // The layer test uses the parent of the condition. This search always descends
                    // into every subgroup.
                    if (xslCond.Group.Layer == nLayer)
                    {
                        listReturnValues.Add(xslCond.ID);
                    }
                    continue;
                }
                if (obj.GetType() == typeof(XslConditionGroup))
                {
                    XslConditionGroup xslCondGroup = obj as XslConditionGroup;
                    listReturnValues.AddRange(xslCondGroup.GetAllConditionIDs(nLayer));
                }
            }

            return listReturnValues.ToArray();
        }

        /// <summary>
        /// Gets all condition group ids.
        /// </summary>
        /// <param name="bRecursive">if set to <c>true</c> [b recursive].</param>
        /// <returns></returns>
        public int[] GetAllConditionGroupIDs(bool bRecursive)
        {
            List<int> listReturnValues = new List<int>();

            foreach (Object obj in this)
            {
                if (obj.GetType() == typeof(XslConditionGroup))
                {
                    XslConditionGroup xslCondGroup = obj as XslConditionGroup;
                    listReturnValues.Add(xslCondGroup.ID);
                    if (bRecursive)
                    {
                        listReturnValues.AddRange(xslCondGroup.GetAllConditionGroupIDs(bRecursive));
                    }
                }
            }

            return listReturnValues.ToArray();
        }

        /// <summary>
        /// Gets the free condition ID.
        /// </summary>
        /// <returns></returns>
        public int GetFreeConditionID()
        {
            // The new ID is one above the highest ID used anywhere in the tree, so gaps are never
            // reused. IDs {3, 1, 7} give 8, and an empty tree gives 2.
            int[] arrayConditionIDs = this.GetAllConditionIDs(true);
            if (arrayConditionIDs.Length == 0)
            {
                return ID_START_VALUE + 1;
            }
            Array.Sort(arrayConditionIDs);
            return (arrayConditionIDs[arrayConditionIDs.Length - 1] + 1);
        }

        /// <summary>
        /// Gets the free condition group ID.
        /// </summary>
        /// <returns></returns>
        public int GetFreeConditionGroupID()
        {
            // Same rule for groups. The group this method is called on is not included, which
            // matters because the root has ID 1 after Parse.
            int[] arrayConditionGroupIDs = this.GetAllConditionGroupIDs(true);
            if (arrayConditionGroupIDs.Length == 0)
            {
                return ID_START_VALUE + 1;
            }
            Array.Sort(arrayConditionGroupIDs);
            return (arrayConditionGroupIDs[arrayConditionGroupIDs.Length - 1] + 1);
        }

        /// <summary>
        /// Gets the selected condition count.
        /// </summary>
        /// <param name="arraySelectedConditionIDs">The array selected condition I ds.</param>
        /// <returns></returns>
        public int GetSelectedConditionCount(int[] arraySelectedConditionIDs)
        {
            int nCount = 0;
            foreach (Object obj in this)
            {
                if (obj.GetType() == typeof(XslCondition))
                {
                    XslCondition xslCond = obj as XslCondition;
                    // Each condition found in the selection counts once, however often its ID is
                    // listed.
                    if (Array.IndexOf<int>(arraySelectedConditionIDs, xslCond.ID) != -1)
                    {
                        nCount++;
                    }
                    continue;
                }
                if (obj.GetType() == typeof(XslConditionGroup))
                {
                    XslConditionGroup xslCondGroup = obj as XslConditionGroup;
                    nCount += xslCondGroup.GetSelectedConditionCount(arraySelectedConditionIDs);
                }
            }
            return nCount;
        }

        /// <summary>
        /// Gets the count of condition ids given by the selected list by reference.
        /// Removes the detected IDs from the list by reference.
        /// </summary>
        /// <param name="listSelectedConditionIDs">The list selected condition I ds.</param>
        /// <returns></returns>
        public int GetSelectedConditionCount(ref List<int> listSelectedConditionIDs)
        {
            int nCount = 0;
            foreach (Object obj in this)
            {
                if (obj.GetType() == typeof(XslCondition))
                {
                    XslCondition xslCond = obj as XslCondition;
                    // Matched IDs are removed from the caller's list. Afterwards the list holds
                    // only the IDs not found under this group, which ReGroupConditions relies on.
                    if (listSelectedConditionIDs.Contains(xslCond.ID))
                    {
                        nCount++;
                        listSelectedConditionIDs.Remove(xslCond.ID);
                    }
                    continue;
                }
                if (obj.GetType() == typeof(XslConditionGroup))
                {
                    XslConditionGroup xslCondGroup = obj as XslConditionGroup;
                    nCount += xslCondGroup.GetSelectedConditionCount(ref listSelectedConditionIDs);
                }
            }
            return nCount;
        }

        #endregion

        #region Private Api

        /// <summary>
        /// Parses the specified conditional statement.
        /// </summary>
        /// <param name="strConditions">The conditions as string</param>
        /// <param name="nTotalConditionCount">The total condition count.</param>
        /// <param name="nTotalConditionsCount">The total conditions count.</param>
        /// <param name="nLayer">The nLayer.</param>
        /// <param name="bIsVisible">if set to <c>true</c> [b is visible].</param>
        /// <returns>
        /// returns a XslConditionGroup
        /// </returns>
        private static XslConditionGroup ParseCondition(string strConditions, ref int nTotalConditionCount, ref int nTotalConditionsCount, int nLayer, bool bIsVisible)
        {
            XslConditionGroup newConditionGroup = new XslConditionGroup();
            newConditionGroup.ID = nTotalConditionsCount++;
            newConditionGroup.IsVisible = bIsVisible;
            newConditionGroup.Layer = nLayer++;
            // Post-increment: this group keeps the incoming layer and its subgroups get the next
            // one. The root is layer 0, "(a and b)" inside it is layer 1, and so on.
            string[] arrayConditions = XslConditionGroup.SplitConditions(strConditions);

            for (int nIndex = 0; nIndex < arrayConditions.Length; nIndex++)
            {
                string strCond = arrayConditions[nIndex];
                // Parentheses inside quoted literals are not counted, so a bracket in a string
                // value does not open or close a group.
                int nOpeningsCount = StringHelper.GetCharCount('(', strCond, XslHelper.XslStringSourrounders);
                int nClosingsCount = StringHelper.GetCharCount(')', strCond, XslHelper.XslStringSourrounders);

                // A positive balance means this token opens a group that ends in a later token.
                // For "(a" the balance is 1.
                int nOpenedClosings = nOpeningsCount - nClosingsCount;

                // A balanced token is either a link word or a whole condition. A token equal to an
                // enum name sets the link type of the whole group, so the last link word read
                // wins.
                if (nOpenedClosings == 0)
                {
                    // is there a linktype
                    if (Array.IndexOf(Enum.GetNames(typeof(LinkType)), strCond) == -1)
                    {
                        // no linkType
                        XslCondition cond = XslCondition.Parse(strCond);
                        // The condition takes the shared counter before it is advanced, so the
                        // next condition gets the next number.
                        cond.ID = nTotalConditionCount;
                        newConditionGroup.Add(cond);
                        nTotalConditionCount++;
                        newConditionGroup.ConditionCount++;
                    }
                    else
                    {
                        // linktype
                        newConditionGroup.ConditionsLinkType = (LinkType)Enum.Parse(typeof(LinkType), strCond);
                    }
                }
                else
                {
                    // Searching starts after the current token with the open balance carried in.
                    // For the tokens ["(a", "and", "b)"] and a balance of 1, index 2 is returned.
                    int nNextClosingElement = XslConditionGroup.GetIndexOfClosingElement(arrayConditions, nIndex + 1, nOpenedClosings);
                    if (nNextClosingElement == -1)
                    {
                        // A balance that never returns to zero means the brackets do not match.
                        throw new XslConditionFormatException("XSL condition group has a wrong format!");
                    }

                    // remove the '(' and ')' from the current condition
                    arrayConditions[nIndex] = arrayConditions[nIndex].Substring(1);
                    arrayConditions[nNextClosingElement] = arrayConditions[nNextClosingElement].Substring(0, arrayConditions[nNextClosingElement].Length - 1);

                    // Subgroups are always created visible. Only the root parse passes false.
                    XslConditionGroup newSubConditionGroup = XslConditionGroup.ParseCondition(newConditionGroup.GetSubconditionString(arrayConditions, nIndex, nNextClosingElement), ref nTotalConditionCount, ref nTotalConditionsCount, nLayer, true);
                    newConditionGroup.Add(newSubConditionGroup);
                    // Skips every token already consumed by the subgroup. The loop's increment
                    // then moves past the closing token.
                    nIndex = nNextClosingElement; // next element
                }
            }
            return newConditionGroup;
        }

        /// <summary>
        /// Gets the string of all conditions in a group.
        /// </summary>
        /// <param name="array">The XslCondition as string array.</param>
        /// <param name="nFrom">Start index.</param>
        /// <param name="nTo">Stop index.</param>
        /// <returns>
        /// Returns a string which contains of all XslConditions in the group.
        /// </returns>
        private string GetSubconditionString(string[] array, int nFrom, int nTo)
        {
            string returnValue = "";
            for (int i = nFrom; i <= nTo; i++)
            {
                // Link words were trimmed during splitting. They get their surrounding spaces back
                // here so that SplitConditions can split the rebuilt text again: ["a", "and", "b"]
                // becomes "a and b".
                if (array[i] == LinkType.and.ToString() || array[i] == LinkType.or.ToString())
                {
                    returnValue += string.Format(" {0} ", array[i]);
                }
                else
                {
                    returnValue += array[i];
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Gets the index of closing element which closes all currently openend subgroups
        /// </summary>
        /// <param name="array">Array to search in</param>
        /// <param name="nGroupStartIndex">The start index.</param>
        /// <param name="nRequiredClosings">The n required closings.</param>
        /// <returns>
        /// Index of the searched closing element. Returns -1 if not found.
        /// </returns>
        private static int GetIndexOfClosingElement(string[] array, int nGroupStartIndex, int nRequiredClosings)
        {
            // A group opened on the last token has nothing left to close it, so the result is -1.
            if (nGroupStartIndex >= array.Length)
            {
                return -1;
            }

            for (int i = nGroupStartIndex; i < array.Length; i++)
            {
                string strCond = array[i];
                int nOpeningsCount = StringHelper.GetCharCount('(', strCond, XslHelper.XslStringSourrounders);
                int nClosingsCount = StringHelper.GetCharCount(')', strCond, XslHelper.XslStringSourrounders);
                // Tokens with no brackets leave the balance unchanged.
                if (nOpeningsCount == 0 && nClosingsCount == 0)
                {
                    continue;
                }

                int nOpenedClosings = nOpeningsCount - nClosingsCount;
                // Running balance: each ')' lowers it and each '(' raises it. The first token that
                // brings it back to zero closes the group.
                nRequiredClosings = nRequiredClosings + nOpenedClosings;
                if (nRequiredClosings == 0)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Splits the specified condition.
        /// </summary>
        /// <param name="strString">The condition to split.</param>
        /// <returns>
        /// An array of condition parts.
        /// </returns>
        private static string[] SplitConditions(string strString)
        {
            // Only the exact spaced forms " and " and " or " can match the text taken from one
            // space to the next space.
            string[] arrayConjunctions = { " and ", " or ", "AND", "OR" };
            List<string> returnValue = new List<string>();
            int nStartIndex = 0;
            bool bIsInsideSourrounder = false;
            bool bIsInsideString = false;

            for (int i = 0; i < strString.Length; i++)
            {
                char chCur = strString[i];
                // Single quotes toggle string mode. Double quotes are ignored while inside a
                // single-quoted string, so a '"' inside 'x"y' does not end the literal.
                if (chCur == '\'' && (bIsInsideString || !bIsInsideSourrounder))
                {
                    bIsInsideSourrounder = !bIsInsideSourrounder;
                    if (bIsInsideSourrounder)
                    {
                        bIsInsideString = true;
                    }
                    else
                    {
                        bIsInsideString = false;
                    }
                }
                else if (chCur == '"' && !bIsInsideSourrounder)
                {
                    bIsInsideSourrounder = true;
                    continue;
                }
                else if (chCur == '"' && bIsInsideSourrounder && !bIsInsideString)
                {
                    bIsInsideSourrounder = false;
                    continue;
                }

                // Outside quotes, every space must begin a conjunction followed by another space.
                // Any other space, such as "a = b", throws.
                if (chCur == ' ' && !bIsInsideSourrounder)
                {
                    // If no later space exists, IndexOf returns -1 and the computed length becomes
                    // negative, so Substring throws.
                    int nSpaceIndex = strString.IndexOf(' ', i + 1);
                    string strConj = strString.Substring(i, (nSpaceIndex - i) + 1);
                    if (Array.IndexOf(arrayConjunctions, strConj) == -1)
                    {
                        //no AND oder OR
                        throw new XslConditionFormatException("The conditions are linked invalid!");
                    }
                    // The text before the conjunction is stored as one token and the conjunction
                    // as another. "a and b" gives ["a", "and", "b"].
                    returnValue.Add(strString.Substring(nStartIndex, i - nStartIndex));
                    returnValue.Add(strConj.Trim());
                    // Jumps to the trailing space of the conjunction. The loop's i++ then lands on
                    // the first character of the next operand.
                    i = nSpaceIndex; // i++ -> i = nSpaceIndex + 1
                    nStartIndex = i + 1;
                }
            }

            // Adds the final operand. An empty input gives an empty array.
            if (nStartIndex < strString.Length)
            {
                returnValue.Add(strString.Substring(nStartIndex));
            }

            return returnValue.ToArray();
        }


        /// <summary>
        /// Removes the empty conditions.
        /// </summary>
        private void RemoveEmptyConditions()
        {
            // Empty conditions are collected first and removed afterwards, so the list is never
            // changed while it is being scanned.
            List<XslCondition> remConds = new List<XslCondition>();
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].GetType() != typeof(XslCondition))
                {
                    continue;
                }
                XslCondition cond = this[i] as XslCondition;
                if (cond.Type == XslCondition.ConditionType.None)
                {
                    remConds.Add(cond);
                }
            }
            foreach (XslCondition c in remConds)
            {
                this.Remove(c);
            }
        }

        /// <summary>
        /// Re-groups the specified conditions.
        /// </summary>
        /// <param name="arrayConditionIDs">Array of condition IDs.</param>
        /// <param name="linkType">Type of group.</param>
        public void ReGroupConditions(int[] arrayConditionIDs, LinkType linkType)
        {
            List<object> listFoundItems = new List<object>();
            XslConditionGroup groupHighestSubGroup = null;
            XslConditionGroup groupToBeginSearch = null;
            List<int> listUnvalidatedConditions = new List<int>(arrayConditionIDs);
            

            // search for the highlest condition group
            foreach (int nCondID in arrayConditionIDs)
            {
                XslCondition selectedXslCondition = this.GetConditionByID(nCondID, true);
                if (selectedXslCondition == null)
                {
                    continue;
                }

                if (selectedXslCondition.Group == null)
                {
                    groupHighestSubGroup = this;
                    continue;
                }

                if (groupHighestSubGroup == null)
                {
                    groupHighestSubGroup = selectedXslCondition.Group;
                    continue;
                }

                if (selectedXslCondition.Group.Layer < groupHighestSubGroup.Layer)
                {
                    groupHighestSubGroup = selectedXslCondition.Group;
                }
            }

            // None of the IDs exist, so there is nothing to group.
            if (groupHighestSubGroup == null)
            {
                return;
            }
            

            // get the last super group with of the good subgroups
            groupHighestSubGroup = groupHighestSubGroup.GetLastSuperGroupWithOnlySubGroups(arrayConditionIDs);

            // validate the group for adding
            int nCondCount = groupHighestSubGroup.GetAllConditions(true).Length;
            int nSelectedCondCount = groupHighestSubGroup.GetSelectedConditionCount(arrayConditionIDs);
            // When this group is entirely selected, it is moved as one whole item and the search
            // continues in its parent.
            if (nCondCount == nSelectedCondCount)
            {
                listFoundItems.Add(groupHighestSubGroup);
                // found new group to begin search
                if (groupHighestSubGroup.Group == null)
                {
                    // The fully selected group is the root itself, so there is nothing to wrap.
                    return;
                }
                groupToBeginSearch = groupHighestSubGroup.Group;

                // remove the conditions from the unvalidated group list
                foreach (int nCondID in groupHighestSubGroup.GetAllConditionIDs(true))
                {
                    listUnvalidatedConditions.Remove(nCondID);
                }
            }
            else
            {
                groupToBeginSearch = groupHighestSubGroup;
            }

            // Fails when a sibling group is only partly selected, because that selection cannot be
            // bracketed without splitting the group.
            if (ReGroupSearchLinkableItems(ref listFoundItems, ref groupToBeginSearch, ref listUnvalidatedConditions) == false)
            {
                return;
            }
            
            // Some selected IDs lie outside the search group, so they cannot share one bracket.
            if (listUnvalidatedConditions.Count != 0)
            {
                // not all conditions have been searched
                return;
            }

            if (listFoundItems.Count <= 1)
            {
                // conditions are already grouped 
                return;
            }

            // everything is ok - create a new conditiongroup
            XslConditionGroup newGroup = new XslConditionGroup();
            newGroup.IsVisible = true;
            newGroup.ConditionsLinkType = linkType;
            // The new group sits one level below the group that will hold it. Its children are
            // moved down one level further by IncrementLayers below.
            newGroup.Layer = groupToBeginSearch.Layer + 1;
            // The ID has to be taken before the new group is attached, otherwise it could count
            // itself.
            newGroup.ID = GetFreeConditionGroupID();
            newGroup.Group = groupToBeginSearch;

            // check if there is a condition that is not inside the new group
            bool bFoundUnregisteredItem = false;
            foreach (Object obj in groupToBeginSearch)
            {
                if (listFoundItems.Contains(obj) == false)
                {
                    bFoundUnregisteredItem = true;
                    break;
                }
            }

            // if this is not true => totall group equals the new group
            if (bFoundUnregisteredItem == false) { return; }

            // check to not create double brackets
            if ((groupToBeginSearch.ConditionsLinkType == newGroup.ConditionsLinkType) && (newGroup.Layer > 1)) {
                return;
            }

            // copy the conditions and groups into the new group
            newGroup.AddRange(listFoundItems);

            // assign new group
            foreach (object obj in newGroup)
            {
                if (obj is XslCondition)
                {
                    (obj as XslCondition).Group = newGroup;
                }
                else if (obj is XslConditionGroup)
                {
                    (obj as XslConditionGroup).Group = newGroup;
                }
            }
            
            // remove conditions and groups from the old group
            foreach (object obj in listFoundItems)
            {
                // Items are removed from the old parent only after being copied, so none of them
                // is lost.
                groupToBeginSearch.Remove(obj);
            }

            // increment layer
            newGroup.IncrementLayers();

            groupToBeginSearch.Add(newGroup);
        }

        /// <summary>
        /// Finds and Re-Groups all conditions which could by linked with the current linktype.
        /// Recursive function.
        /// </summary>
        /// <param name="listFoundItems">List which should contain all conditions</param>
        /// <param name="groupToBeginSearch">Current group to search linkable conditions</param>
        /// <param name="listUnvalidatedConditions">List which contains all conditions which has to be validated</param>
        /// <returns>Returns true if conditions have been found, othewise false.</returns>
        public bool ReGroupSearchLinkableItems(ref List<Object> listFoundItems, ref XslConditionGroup groupToBeginSearch, ref List<int> listUnvalidatedConditions)
        {
            foreach (object obj in groupToBeginSearch)
            {
                if (obj.GetType() == typeof(XslCondition))
                {
                    XslCondition cond = obj as XslCondition;
                    if (listUnvalidatedConditions.Contains(cond.ID))
                    {
                        listFoundItems.Add(cond);
                        listUnvalidatedConditions.Remove(cond.ID);
                    }
                    continue;
                }
                else if (obj.GetType() == typeof(XslConditionGroup))
                {
                    XslConditionGroup cond = obj as XslConditionGroup;
                    // A group that is already taken as a whole is not counted a second time.
                    if (listFoundItems.Contains(cond))
                    {
                        continue;
                    }
                    int nCondCount = cond.GetAllConditions(true).Length;
                    // The ref overload removes matched IDs from the outstanding list as a side
                    // effect, even when this call ends up returning false.
                    int nSelectedCondCount = cond.GetSelectedConditionCount(ref listUnvalidatedConditions);
                    if (nCondCount == nSelectedCondCount)
                    {
                        listFoundItems.Add(cond);
                        continue;
                    }

                    // A group untouched by the selection stays where it is.
                    if (nSelectedCondCount == 0)
                    {
                        continue;
                    }

                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Gets the last super group with only sub groups.
        /// </summary>
        /// <param name="arrayConditionIDs">Array of condition IDs.</param>
        /// <returns>Returns a suitable parent group</returns>
        public XslConditionGroup GetLastSuperGroupWithOnlySubGroups(int[] arrayConditionIDs)
        {
            if (this.Group == null)
            {
                return this;
            }

            XslConditionGroup superGroup = this.Group;
            int nRequiredGroups = 0;
            int nGroups = 0;
            foreach (Object obj in superGroup)
            {
                // A direct condition beside this group means the parent is not made up only of
                // groups, so climbing stops here.
                if (obj.GetType() == typeof(XslCondition))
                {
                    return this;
                }
                else if (obj.GetType() == typeof(XslConditionGroup))
                {
                    nRequiredGroups++;
                    XslConditionGroup xslConditionGroup = obj as XslConditionGroup;
                    int nSelConditions = xslConditionGroup.GetSelectedConditionCount(arrayConditionIDs);
                    int nAllConditions = xslConditionGroup.GetAllConditions(true).Length;
                    if (nSelConditions == nAllConditions)
                    {
                        nGroups++;
                    }
                }
            }

            // Climb only when every sibling group is fully selected.
            if (nRequiredGroups == nGroups)
            {
                return superGroup.GetLastSuperGroupWithOnlySubGroups(arrayConditionIDs);
            }
            else
            {
                return this;
            }
        }

        /// <summary>
        /// Ungroups the condition group.
        /// </summary>
        /// <param name="nConditionGroupID">Condition group ID.</param>
        public void UngroupConditionGroup(int nConditionGroupID)
        {
            XslConditionGroup groupToUngroup = null;
            // check GroupID
            if (nConditionGroupID == this.ID)
            {
                // is selfref
                groupToUngroup = this;
            }
            else
            {
                // search the right group
                groupToUngroup = this.GetConditionGroupByID(nConditionGroupID, true);
            }

            // The root has no parent to receive its items, so it cannot be ungrouped.
            if ((groupToUngroup == null) || (groupToUngroup.Group == null))
            {
                return;
            }

            // Layers are lowered before the children move up, so nested groups end up one level
            // higher.
            groupToUngroup.DecrementLayers();

            // copy the conditions/conditiongroups to the parrent group
            foreach (Object obj in groupToUngroup)
            {
                // Add resets each item's parent to the outer group. The items are appended at the
                // end rather than at the old group's position.
                groupToUngroup.Group.Add(obj);
            }

            // remove the current group
            groupToUngroup.Group.Remove(groupToUngroup);
        }

        /// <summary>
        /// Change the condition group type.
        /// </summary>
        /// <param name="nConditionGroupID">Condition group ID.</param>
        public void ChangeConditionGroupType(int nConditionGroupID)
        {
            XslConditionGroup groupToChange = null;
            // check GroupID
            if (nConditionGroupID == this.ID)
            {
                // is selfref
                groupToChange = this;
            }
            else
            {
                // search the right group
                groupToChange = this.GetConditionGroupByID(nConditionGroupID, true);
            }

            if (groupToChange == null)
            {
                return;
            }

            // Toggles between the two link types. The root group may be switched too.
            if (groupToChange.ConditionsLinkType == LinkType.and)
            {
                groupToChange.ConditionsLinkType = LinkType.or;
            }
            else
            {
                groupToChange.ConditionsLinkType = LinkType.and;
            }
        }

        /// <summary>
        /// Removes the conditions.
        /// </summary>
        /// <param name="arrayConditionIDs">Array of condition IDs.</param>
        /// <param name="bRecursive">
        /// <c>true</c> if remove recursive, otherwise <c>false</c>.
        /// </param>
        public void RemoveConditions(int[] arrayConditionIDs, bool bRecursive)
        {
            // Deleting can leave groups empty, so the cleanup of empty groups must run afterwards.
            this.DeleteConditions(arrayConditionIDs, bRecursive);
            this.RemoveEmptyConditionGroups(bRecursive);
        }
        /// <summary>
        /// Deletes the conditions.
        /// </summary>
        /// <param name="arrayConditionIDs">Array of condition IDs.</param>
        /// <param name="bRecursive">
        /// <c>true</c> if remove recursive, otherwise <c>false</c>.
        /// </param>
        private void DeleteConditions(int[] arrayConditionIDs, bool bRecursive)
        {
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].GetType() == typeof(XslCondition))
                {
                    XslCondition cond = this[i] as XslCondition;
                    if (Array.IndexOf<int>(arrayConditionIDs, cond.ID) != -1)
                    {
                        // The index is stepped back after removal so the item that moved into this
                        // slot is not skipped.
                        this.RemoveAt(i);
                        i--;
                        // When the only thing left is one subgroup, its items are lifted into this
                        // group. This group's ID is used, so the lifting applies to this group
                        // itself. If this group is the root, the call does nothing. The loop then
                        // stops because the list has been rebuilt.
                        if ((this.Count == 1) && (this[0] is XslConditionGroup))
                        {
                            this.UngroupConditionGroup(this.ID);
                            return;
                        }
                    }
                    continue;
                }
                if (this[i].GetType() == typeof(XslConditionGroup) && bRecursive)
                {
                    XslConditionGroup subGroup = this[i] as XslConditionGroup;
                    subGroup.RemoveConditions(arrayConditionIDs, bRecursive);
                    if ((i >= this.Count) || (this[i] != subGroup))
                    {
                        i--;
                    }
                }
            }
        }

        /// <summary>
        /// Removes the empty condition groups.
        /// </summary>
        /// <param name="bRecursive">
        /// <c>true</c> if remove recursive, otherwise <c>false</c>.
        /// </param>
        private void RemoveEmptyConditionGroups(bool bRecursive)
        {
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].GetType() == typeof(XslConditionGroup))
                {
                    XslConditionGroup group = this[i] as XslConditionGroup;
                    if (bRecursive)
                    {
                        // Children are cleaned first, so a group that becomes empty through them
                        // is removed here in the same pass.
                        group.RemoveEmptyConditionGroups(bRecursive);
                    }
                    if (group.Count == 0)
                    {
                        // the is no longer some content
                        this.RemoveAt(i);
                        // The index is stepped back after removal so the next item is not skipped.
                        i--;
                    }
                }
            }
        }
        #endregion

        #region Enums
        /// <summary>
        /// AND OR conditions
        /// </summary>
        public enum LinkType
        {
            and,
            or,
            None,
        };
        #endregion

        /// <summary>
        /// Indicates whether this instance and a specified object are equal.
        /// </summary>
        /// <param name="obj">Another object to compare to.</param>
        /// <returns>if obj and this instance are the same type and represent the same value; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            // If parameter is null return false.
            if (obj == null)
            {
                return false;
            }

            // If parameter cannot be cast to XslConditionGroup return false.
            if (!(obj is XslConditionGroup))
            {
                return false;
            }

            // Return true if the fields match:
            XslConditionGroup grp = (XslConditionGroup)obj;
            // Equality depends on order: the same items in another order are not equal. Items are
            // compared with their own Equals, so nested groups are compared recursively.
            if (grp.Count != this.Count)
            {
                // not equal - different item count / not exactly the same condition :(
                return false;
            }

            for (int i = 0; i < this.Count; i++)
            {
                if (!grp[i].Equals(this[i]))
                {
                    // not equal - different condition
                    return false;
                }
            }

            // same condition count & conditions
            // equal
            return true;
        }
    }
}
