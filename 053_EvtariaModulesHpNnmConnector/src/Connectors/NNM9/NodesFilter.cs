/*
 * Builds filter objects for the node service in the same shapes as IncidentsFilter, using the node
 * service's own condition, constraint and expression types. Conditions, string and boolean
 * constraints, paging constraints and boolean expressions are built the same way, and a null
 * operator is left unspecified. There is no DateTime condition here, and the inclusion constraint
 * is named includeCustomAttributes. CreateExpression passes sub-filters through without removing
 * nulls.
 */
using Evtaria.Modules.HpNnmConnector.NodeBeanWebService;

namespace Evtaria.Modules.HpNnmConnector.Connectors.NNM9
{
    internal static class NodesFilter
    {
        internal static condition CreateCondition(string strName, @operator? conditionOperator, string strValue)
        {
            return new condition()
            {
                name = strName,
                value = strValue,
                operatorSpecified = conditionOperator != null,
                @operator = conditionOperator != null ? (@operator)conditionOperator : new @operator(),
            };
        }

        /// <summary>
        /// Targets the customIncidentAttribute.name field and marks the operator as specified even
        /// when operatorName is null, which sends the default EQ.
        /// </summary>
        internal static condition CreateCondition_CIAName(string strName, @operator? operatorName)
        {
            return new condition()
            {
                name = "customIncidentAttribute.name",
                @operator = operatorName != null ? (@operator)operatorName : new @operator(),
                operatorSpecified = true,
                value = strName,
            };
        }

        /// <summary>
        /// A null operatorValue leaves the value comparison's operator unspecified.
        /// </summary>
        internal static condition CreateCondition_CIAValue(string strValue, @operator? operatorValue)
        {
            return new condition()
            {
                name = "customIncidentAttribute.value",
                @operator = operatorValue != null ? (@operator)operatorValue : new @operator(),
                operatorSpecified = operatorValue != null,
                value = strValue,
            };
        }

        internal static constraint CreateConstraint(string strName, string strValue)
        {
            return new constraint()
            {
                name = strName,
                value = strValue
            };
        }

        internal static constraint CreateConstraint(string strName, bool bValue)
        {
            return CreateConstraint(strName, bValue ? "true" : "false");
        }

        /// <summary>
        /// The value is sent as lowercase true or false through the bool overload.
        /// </summary>
        internal static constraint CreateConstraint_IncludeCustomAttributes(bool bInclude)
        {
            return CreateConstraint("includeCustomAttributes", bInclude);
        }

        internal static constraint CreateConstraint_Offset(int nOffset)
        {
            return CreateConstraint("offset", nOffset.ToString());
        }

        internal static constraint CreateConstraint_MaxObjects(int nMaxObjects)
        {
            return CreateConstraint("maxObjects", nMaxObjects.ToString());
        }

        /// <summary>
        /// filters is stored exactly as given: null entries reach the request, and a null array
        /// leaves subFilters null.
        /// </summary>
        internal static expression CreateExpression(booleanOperator? booleanOperator, params filter[] filters)
        {
            return new expression()
            {
                operatorSpecified = booleanOperator != null,
                @operator = booleanOperator != null ? (booleanOperator)booleanOperator : new booleanOperator(),
                subFilters = filters,
            };
        }

        internal static expression CreateExpression(params filter[] subFilters)
        {
            return CreateExpression(null, subFilters);
        }

        /// <summary>
        /// Pairs an EQ match on the attribute name with a value condition, joined by AND.
        /// </summary>
        internal static expression CreateExpression_MatchCIA(string strName, string strValue, @operator? operatorValue)
        {
            return CreateExpression(booleanOperator.AND,
                CreateCondition_CIAName(strName, @operator.EQ),
                CreateCondition_CIAValue(strValue, operatorValue));
        }
    }
}
