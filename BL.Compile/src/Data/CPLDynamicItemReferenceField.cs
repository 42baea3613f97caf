/*
 * Reference field that can point to several entities: its comma-separated IshName attribute is
 * exposed as a list of trimmed names, built the first time it is read.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime;
using BL.Compile.Data.Serialization;

namespace BL.Compile.Data
{
    /// <summary>
    /// Field information per field per block parameters in BLDB, to be associated with CommonDBConstants--BlockLayoutRelationshipType and BinaryLayout
    /// </summary>
    [System.Serializable]
    public class CPLDynamicItemReferenceField : CPLReferenceField
    {
        private List<string> _referingIshNames;

        /// <summary>
        /// The list is derived from ReferencingIshName, so it is kept out of the XML.
        /// </summary>
        [XmlIgnore]
        public List<string> ReferingIshNames
        {
            get
            {
                // The list is built once and cached. It stays null while ReferencingIshName is
                // null, and later changes to the name are not picked up.
                if (_referingIshNames == null && ReferencingIshName != null)
                {
                    _referingIshNames = new List<string>();
                    // Example: "A, B" yields "A" and "B"; empty pieces are kept as empty strings.
                    foreach (var refering in ReferencingIshName.Split(new char[] { ',' }))
                    {
                        _referingIshNames.Add(refering.Trim());
                    }
                }

                return _referingIshNames;
            }
        }
    }
}
