/*
 * Builds the incident service's filter objects. Conditions compare a field with a value,
 * constraints set query options such as paging and custom attribute inclusion, and expressions
 * join sub-filters under a boolean operator. When a factory gets a null operator, it sets the
 * matching Specified flag to false, so XmlSerializer leaves that operator out of the request.
 * CreateExpression_MatchCIA puts these pieces together: an EQ condition on the attribute name and
 * a value condition, joined by AND.
 */
using System;
using System.Linq;
using Evtaria.Modules.HpNnmConnector.IncidentBeanWebService;

namespace Evtaria.Modules.HpNnmConnector.Connectors.NNM9
{
    internal static class IncidentsFilter
    {
        internal static condition CreateCondition(string strName, @operator? conditionOperator, string strValue)
        {
            // A null conditionOperator still fills the operator field with the enum default, but
            // operatorSpecified is false, so that default is not serialized.
            return new condition()
            {
                name = strName,
                value = strValue,
                operatorSpecified = conditionOperator != null,
                @operator = conditionOperator != null ? (@operator)conditionOperator : new @operator(),
            };
        }

        /// <summary>
        /// Sends a date as whole milliseconds since the Unix epoch, written as a decimal string;
        /// for example, one and a half seconds after the epoch becomes 1500.
        /// </summary>
        internal static condition CreateCondition(string strName, @operator? conditionOperator, DateTime dtValue)
        {
            // Subtract ignores dtValue.Kind, so the caller decides the time zone; the cast
            // truncates fractional milliseconds toward zero, and a time before the epoch gives a
            // negative number.
            var nvalue = (long)(dtValue.Subtract(new DateTime(1970, 1, 1)).TotalMilliseconds);

            return new condition()
            {
                name = strName,
                value = nvalue.ToString(),
                operatorSpecified = conditionOperator != null,
                @operator = conditionOperator != null ? (@operator)conditionOperator : new @operator(),
            };
        }

        /// <summary>
        /// Unlike the other condition factories, operatorSpecified is true even when operatorName
        /// is null, so a null operator goes out as the enum default, EQ.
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

        /// <summary>
        /// Booleans are sent as lowercase true or false, not as bool.ToString's capitalised True or
        /// False.
        /// </summary>
        internal static constraint CreateConstraint(string strName, bool bValue)
        {
            return CreateConstraint(strName, bValue ? "true" : "false");
        }

        internal static constraint CreateConstraint_IncludeCIAs(bool bInclude)
        {
            return CreateConstraint("includeCias", bInclude);
        }

        /// <summary>
        /// Offset and maxObjects go out as decimal strings under those constraint names and are not
        /// range-checked here.
        /// </summary>
        internal static constraint CreateConstraint_Offset(int nOffset)
        {
            return CreateConstraint("offset", nOffset.ToString());
        }

        internal static constraint CreateConstraint_MaxObjects(int nMaxObjects)
        {
            return CreateConstraint("maxObjects", nMaxObjects.ToString());
        }

        /// <summary>
        /// Null entries are removed from filters, so optional sub-filters can be passed inline as
        /// null, and all-null input gives an empty array; a null filters array itself makes Where
        /// throw ArgumentNullException.
        /// </summary>
        internal static expression CreateExpression(booleanOperator? booleanOperator, params filter[] filters)
        {
            return new expression()
            {
                operatorSpecified = booleanOperator != null,
                @operator = booleanOperator != null ? (booleanOperator)booleanOperator : new booleanOperator(),
                subFilters = filters.Where(f => f != null).ToArray(),
            };
        }

        /// <summary>
        /// Forwards a null boolean operator, so the resulting expression leaves its operator
        /// unspecified.
        /// </summary>
        internal static expression CreateExpression(params filter[] subFilters)
        {
            return CreateExpression(null, subFilters);
        }

        /// <summary>
        /// The attribute name is always compared with EQ, while a null operatorValue leaves the
        /// value comparison's operator unspecified.
        /// </summary>
        internal static expression CreateExpression_MatchCIA(string strName, string strValue, @operator? operatorValue)
        {
            return CreateExpression(booleanOperator.AND,
                CreateCondition_CIAName(strName, @operator.EQ),
                CreateCondition_CIAValue(strValue, operatorValue));
        }
    }
}
