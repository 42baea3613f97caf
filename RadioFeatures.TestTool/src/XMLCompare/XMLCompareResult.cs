using System.Collections.Generic;

namespace RadioFeatures.TestTool.XMLCompare
{
    /// <summary>
    /// The differences found under one element: XPath is the element's path ("//Codeplug/BLOCK[@Name=\"X\"]"),
    /// each DifferentDetail names a child of it.
    /// </summary>
    public class XMLCompareResult
    {
        public string XPath { get; set; }

        public List<DifferentDetail> DifferentList { get; set; }

        public XMLCompareResult()
        {
            DifferentList = new List<DifferentDetail>();
        }
    }

    /// <summary>
    /// One difference: RelatevXPath is the child, "/ELEMENT[key]" (the key is its Name or Index attribute, else
    /// its position among its namesakes); the values are "Attribute = value" ("Text = value" for text), empty
    /// where one side lacks the child.
    /// </summary>
    public class DifferentDetail
    {
        public DifferentType DiffType { get; set; }

        public string RelatevXPath { get; set; }

        public string OldValue { get; set; }

        public string NewValue { get; set; }
    }

    /// <summary>
    /// What differs: a value (an attribute or the text), or a child that only the target (Added) or only the
    /// source (Missing) has.
    /// </summary>
    public enum DifferentType
    {
        Value,
        Added,
        Missing
    }

    /// <summary>
    /// One row of the compare result window.
    /// </summary>
    public class XMLCompareResultForGUI
    {
        public string Level { get; set; }

        public string Path { get; set; }

        public string OldValue { get; set; }

        public string NewValue { get; set; }
    }
}
