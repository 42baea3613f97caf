/*
 * Compares two XML trees held as text. DoBackCmpSource parses and keeps the source root, and
 * CmpBackData parses the target and walks both trees from the root. CompareElement keys each
 * element's children with KeyedChildren, reports attribute, text, added and missing differences in
 * one result for that element, and recurses into each matched pair, building each child's XPath
 * with Step. CompareDecryptPBA runs the same walk on a fresh comparer and flattens the results to
 * text lines, so the source kept by this instance stays as it was.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace RadioFeatures.TestTool.XMLCompare
{
    /// <summary>
    /// Compares an XML text with a source XML kept before: elements are matched by name and by their Name or
    /// Index attribute (else by position among their namesakes), and every attribute, text, added or missing
    /// child that differs is reported under the path of its parent.
    /// </summary>
    public class XMLComparer
    {
        #region private member
        /// <summary>
        /// The attributes are tried in this order, so an element with both Name and Index is keyed
        /// by Name.
        /// </summary>
        private static readonly string[] KeyAttributes = { "Name", "Index" };
        /// <summary>
        /// Stays null until DoBackCmpSource runs; CmpBackData then reports only a root difference.
        /// </summary>
        private XElement _source;
        #endregion

        #region public method
        /// <summary>
        /// Keeps the XML that later calls of CmpBackData compare with; each call replaces the one before.
        /// </summary>
        public void DoBackCmpSource(string sourceXml)
        {
            _source = XDocument.Parse(sourceXml).Root;
        }

        /// <summary>
        /// The differences of the target XML from the kept source, one result per element that has any.
        /// </summary>
        public IList<XMLCompareResult> CmpBackData(string targetXml)
        {
            List<XMLCompareResult> results = new List<XMLCompareResult>();
            XElement target = XDocument.Parse(targetXml).Root;
            // Gives a root path such as //Codeplug, to which child steps such as /BLOCK[@Name="X"]
            // are appended.
            string rootPath = "//" + target.Name.LocalName;
            // A missing source or a different root name (namespace included) yields one result at
            // "/" and no deeper walk, because children of different roots are never matched.
            if (_source == null || _source.Name != target.Name)
            {
                XMLCompareResult rootResult = new XMLCompareResult { XPath = "/" };
                rootResult.DifferentList.Add(new DifferentDetail
                {
                    RelatevXPath = "/" + target.Name.LocalName + "[1]",
                    OldValue = _source == null ? string.Empty : _source.Name.LocalName,
                    NewValue = target.Name.LocalName
                });
                results.Add(rootResult);
                return results;
            }

            CompareElement(_source, target, rootPath, results);
            return results;
        }

        /// <summary>
        /// Compares two PBA documents (packet values as hex): one line per difference, "path: old -> new".
        /// </summary>
        public List<string> CompareDecryptPBA(XmlDocument sourceDocument, XmlDocument targetDocument)
        {
            XMLComparer comparer = new XMLComparer();
            // OuterXml turns each XmlDocument back into text, so both documents go through the
            // same XDocument parsing as CmpBackData's own input.
            comparer.DoBackCmpSource(sourceDocument.OuterXml);
            return comparer.CmpBackData(targetDocument.OuterXml)
                .SelectMany(r => r.DifferentList.Select(d => r.XPath + d.RelatevXPath + ": " + d.OldValue + " -> " + d.NewValue))
                .ToList();
        }
        #endregion

        #region private method
        /// <summary>
        /// The direct children's differences are reported before the matched children are descended
        /// into, so results come in depth-first pre-order.
        /// </summary>
        private static void CompareElement(XElement source, XElement target, string xPath, List<XMLCompareResult> results)
        {
            XMLCompareResult result = new XMLCompareResult { XPath = xPath };
            Dictionary<string, XElement> sourceChildren = KeyedChildren(source);
            Dictionary<string, XElement> targetChildren = KeyedChildren(target);
            List<KeyValuePair<XElement, XElement>> matched = new List<KeyValuePair<XElement, XElement>>();

            foreach (var pair in sourceChildren)
            {
                XElement targetChild;
                if (targetChildren.TryGetValue(pair.Key, out targetChild))
                {
                    matched.Add(new KeyValuePair<XElement, XElement>(pair.Value, targetChild));
                    CompareValues(pair.Key, pair.Value, targetChild, result);
                }
                else
                {
                    // A source child with no target counterpart is Missing and carries its whole
                    // markup as OldValue; its subtree is not walked.
                    result.DifferentList.Add(new DifferentDetail { DiffType = DifferentType.Missing, RelatevXPath = pair.Key, OldValue = pair.Value.ToString(SaveOptions.DisableFormatting), NewValue = string.Empty });
                }
            }
            foreach (var pair in targetChildren.Where(t => !sourceChildren.ContainsKey(t.Key)))
            {
                result.DifferentList.Add(new DifferentDetail { DiffType = DifferentType.Added, RelatevXPath = pair.Key, OldValue = string.Empty, NewValue = pair.Value.ToString(SaveOptions.DisableFormatting) });
            }

            // Only elements with at least one difference get a result, but their matched children
            // are still descended into below.
            if (result.DifferentList.Count > 0)
                results.Add(result);

            foreach (var pair in matched)
            {
                CompareElement(pair.Key, pair.Value, xPath + "/" + Step(pair.Key), results);
            }
        }

        private static void CompareValues(string relativePath, XElement source, XElement target, XMLCompareResult result)
        {
            // Takes the union of both sides' attribute names, so an attribute that only one side
            // has is checked too.
            IEnumerable<XName> names = source.Attributes().Select(a => a.Name).Union(target.Attributes().Select(a => a.Name));
            foreach (XName name in names)
            {
                XAttribute oldAttribute = source.Attribute(name);
                XAttribute newAttribute = target.Attribute(name);
                string oldValue = oldAttribute == null ? null : oldAttribute.Value;
                string newValue = newAttribute == null ? null : newAttribute.Value;
                // The string comparison is by value, and a null side marks an attribute that only
                // one element has. For example, source Size="4" with no Size on the target gives
                // Missing, with OldValue "Size = 4" and NewValue empty.
                if (oldValue != newValue)
                {
                    result.DifferentList.Add(new DifferentDetail
                    {
                        DiffType = oldValue == null ? DifferentType.Added : newValue == null ? DifferentType.Missing : DifferentType.Value,
                        RelatevXPath = relativePath,
                        OldValue = oldValue == null ? string.Empty : name.LocalName + " = " + oldValue,
                        NewValue = newValue == null ? string.Empty : name.LocalName + " = " + newValue
                    });
                }
            }

            // Text is compared only when neither element has child elements; otherwise any
            // difference shows up in the children.
            if (!source.HasElements && !target.HasElements && source.Value != target.Value)
            {
                result.DifferentList.Add(new DifferentDetail { DiffType = DifferentType.Value, RelatevXPath = relativePath, OldValue = "Text = " + source.Value, NewValue = "Text = " + target.Value });
            }
        }

        /// <summary>
        /// The children by "/NAME[key]": the key is the Name or Index attribute, else the 1-based position among
        /// the children of that name.
        /// </summary>
        private static Dictionary<string, XElement> KeyedChildren(XElement element)
        {
            Dictionary<string, XElement> children = new Dictionary<string, XElement>();
            Dictionary<XName, int> positions = new Dictionary<XName, int>();
            foreach (XElement child in element.Elements())
            {
                int position;
                // For a name not seen before, TryGetValue leaves position at 0, so the increment
                // makes it 1.
                positions.TryGetValue(child.Name, out position);
                positions[child.Name] = ++position;

                XAttribute keyAttribute = KeyAttribute(child);
                string key = keyAttribute == null ? position.ToString(CultureInfo.InvariantCulture) : keyAttribute.Value;
                string path = "/" + child.Name.LocalName + "[" + key + "]";
                // Example: two <ITEM Name="A"/> children at positions 1 and 2 become /ITEM[A] and
                // /ITEM[A#2].
                if (children.ContainsKey(path))
                    path = "/" + child.Name.LocalName + "[" + key + "#" + position.ToString(CultureInfo.InvariantCulture) + "]";
                children[path] = child;
            }

            return children;
        }

        private static XAttribute KeyAttribute(XElement element)
        {
            // Returns the first present attribute in KeyAttributes order, or null.
            return KeyAttributes.Select(a => element.Attribute(a)).FirstOrDefault(a => a != null);
        }

        /// <summary>
        /// The XPath step of an element: NAME[@Name="..."], NAME[@Index="..."] or NAME.
        /// </summary>
        private static string Step(XElement element)
        {
            XAttribute keyAttribute = KeyAttribute(element);
            // Unlike the dictionary key, the step carries no position for an unkeyed element, so
            // unkeyed namesakes share one path in the results.
            return keyAttribute == null
                ? element.Name.LocalName
                : element.Name.LocalName + "[@" + keyAttribute.Name.LocalName + "=\"" + keyAttribute.Value + "\"]";
        }
        #endregion
    }
}
