using System;
using Evtaria.Xml.Xsl;
using Xunit;

namespace BackEnd.Tests.Libs
{
    public class XslRuleTests
    {
        const string SUBJECT = "mm_message/mm_header/@subject";

        static string Match(string strTest, string strXml)
        {
            string strXsl = "<xsl:stylesheet version=\"1.0\" xmlns:xsl=\"http://www.w3.org/1999/XSL/Transform\">"
                + "<xsl:output method=\"text\"/><xsl:template match=\"/\"><xsl:choose>"
                + "<xsl:when test=\"" + strTest.Replace("'", "&apos;").Replace("<", "&lt;").Replace(">", "&gt;") + "\">yes</xsl:when>"
                + "<xsl:otherwise>no</xsl:otherwise></xsl:choose></xsl:template></xsl:stylesheet>";
            return XslTransformer.CreateFromXsl(strXsl).TransformText(strXml);
        }

        [Fact]
        public void PolicyCondition_ParsedFromRule_MatchesEventThroughXslt()
        {
            XslConditionGroup group = XslConditionGroup.Parse(
                "(string(" + SUBJECT + ")='Disk full') or (starts-with-any(string(mm_message/mm_body),'ERR;WARN'))");

            XslCondition[] conditions = group.GetAllConditions(true);
            Assert.Equal(XslConditionGroup.LinkType.or, group.ConditionsLinkType);
            Assert.Equal(2, conditions.Length);
            Assert.Equal(XslCondition.ConditionType.Equals, conditions[0].Type);
            Assert.Equal(SUBJECT, conditions[0].Element1);
            Assert.Equal(XslCondition.ConditionType.StartsWithAny, conditions[1].Type);

            string strTest = group.ToString(true, true);
            Assert.Equal("yes", Match(strTest, "<mm_message><mm_header subject=\"x\"/><mm_body>WARN: cpu</mm_body></mm_message>"));
            Assert.Equal("yes", Match(strTest, "<mm_message><mm_header subject=\"Disk full\"/><mm_body>ok</mm_body></mm_message>"));
            Assert.Equal("no", Match(strTest, "<mm_message><mm_header subject=\"x\"/><mm_body>INFO</mm_body></mm_message>"));
        }

        [Fact]
        public void Transform_ReadsInputThatDeclaresUtf16()
        {
            Assert.Equal("yes", Match("string(a)='x'", "<?xml version=\"1.0\" encoding=\"utf-16\"?><a>x</a>"));
        }

        [Theory]
        [InlineData("(string(a)='v')", XslCondition.ConditionType.Equals)]
        [InlineData("(not(string(a)='v'))", XslCondition.ConditionType.EqualsNot)]
        [InlineData("(contains(string(a),'v'))", XslCondition.ConditionType.Contains)]
        [InlineData("(not(contains(string(a),'v')))", XslCondition.ConditionType.ContainsNot)]
        [InlineData("(starts-with(string(a),'v'))", XslCondition.ConditionType.StartsWith)]
        [InlineData("(not(starts-with(string(a),'v')))", XslCondition.ConditionType.MustNotStartWith)]
        [InlineData("(string-length(string(a))=3)", XslCondition.ConditionType.LengthEquals)]
        [InlineData("(string-length(string(a))>3)", XslCondition.ConditionType.LengthGreaterThan)]
        [InlineData("(string-length(string(a))&lt;3)", XslCondition.ConditionType.LengthLessThan)]
        [InlineData("(number(a)=3)", XslCondition.ConditionType.NumberEquals)]
        [InlineData("(number(a)&gt;3)", XslCondition.ConditionType.NumberGreaterThan)]
        [InlineData("(number(a)<3)", XslCondition.ConditionType.NumberLessThan)]
        [InlineData("(not(a))", XslCondition.ConditionType.Element1NodeNotPresent)]
        public void Condition_TypeIsReadFromXslAndWrittenBack(string strXsl, XslCondition.ConditionType type)
        {
            XslCondition condition = XslCondition.Parse(strXsl);

            Assert.Equal(type, condition.Type);
            Assert.Equal("a", condition.Element1);
            Assert.Equal(strXsl.Replace("&gt;", ">").Replace("&lt;", "<"), condition.ToString());
        }

        [Fact]
        public void Condition_ComparisonValuesAreNormalised()
        {
            Assert.Equal("(string-length(string(a))=-1)",
                new XslCondition { Element1 = "a", Element2 = "abc", Type = XslCondition.ConditionType.LengthEquals }.ToString());
            Assert.Equal("(number(a)>3.5)",
                new XslCondition { Element1 = "a", Element2 = "3,5", Type = XslCondition.ConditionType.NumberGreaterThan }.ToString());
            Assert.Equal("(number(a)<-1)",
                new XslCondition { Element1 = "a", Element2 = "x", Type = XslCondition.ConditionType.NumberLessThan }.ToString());
        }

        [Fact]
        public void Condition_WithoutElementIsRejected()
        {
            Assert.Throws<XslConditionFormatException>(() => XslCondition.Parse("true"));
            Assert.Throws<XslConditionFormatException>(() => XslCondition.Parse("(string-length(string(a)) 3)"));
        }

        [Fact]
        public void Group_NestingAndEmptyConditions()
        {
            XslConditionGroup group = XslConditionGroup.Parse(
                "(string(a)='1') and ((string(b)='2') or (string(c)='3'))");
            Assert.Equal("(string(a)='1') and ((string(b)='2') or (string(c)='3'))", group.ToString(false));

            group.Add(new XslCondition());
            Assert.Equal("(string(a)='1') and ((string(b)='2') or (string(c)='3'))", group.ToString(true));
            Assert.Equal(2, group.Count);
        }

        [Fact]
        public void EditorNames_MapToConditionTypesAndSelections()
        {
            string[] names = XslCondition.GetConditionTypes();
            Assert.Equal(12, names.Length);
            Assert.All(names, n => Assert.False(string.IsNullOrEmpty(n)));
            XslCondition condition = new XslCondition();
            foreach (string strName in names)
            {
                condition.SetConditionType(strName);
                Assert.Equal(strName, condition.GetConditionType());
            }
            Assert.Equal(new[] { names[0], names[2] },
                XslCondition.GetConditionTypes(XslCondition.ConditionType.Equals | XslCondition.ConditionType.Contains));

            XslSelection selection = new XslSelection("a");
            foreach (string strOperation in XslSelection.GetSupportedOperations())
            {
                selection.SetOperation(strOperation);
                Assert.Equal(strOperation, selection.GetOperation());
            }
        }

        [Theory]
        [InlineData("substring-after(a,'x: ')", XslSelection.OperationType.SubstringAfter, "'x: '")]
        [InlineData("substring-before(a,'#')", XslSelection.OperationType.SubstringBefore, "'#'")]
        [InlineData("substring(a,1,5)", XslSelection.OperationType.Substring, "5")]
        public void Selection_OperationIsReadAndWrittenBack(string strSelect, XslSelection.OperationType operation, string strArgument)
        {
            XslSelection selection = XslSelection.Parse(strSelect);

            Assert.Equal(operation, selection.Operation);
            Assert.Equal("a", selection.XPath);
            Assert.Equal("<xsl:value-of select=\"" + strSelect + "\"/>", selection.ToString());
            Assert.Contains(strArgument.Trim('\''), selection.OperationArgument);
        }

        [Fact]
        public void Selection_BetweenAndErrors()
        {
            XslSelection selection = XslSelection.Parse("substring-before(substring-after(a,'['),']')");
            Assert.Equal(XslSelection.OperationType.SubstringBetween, selection.Operation);
            Assert.Equal("a", selection.XPath);

            Assert.Equal(XslSelection.OperationType.None, XslSelection.Parse("mm_message/@to").Operation);
            Assert.Throws<XslSelectionFormatException>(() => XslSelection.Parse("translate(a,'x','y')"));
        }
    }
}
