using System.Collections.Generic;
using BL.Core.Interface;

namespace Client.Commands.BEdit
{
    public class SetReferData
    {
        public string setType { get; set; }

        IList<string> referFieldList = new List<string>();
        public IList<string> ReferFieldList { get { return referFieldList; } }

        IList<string> referSetList = new List<string>();
        public IList<string> ReferSetList { get { return referSetList; } }

        public void AppendReferField(IRefField field)
        {
            // Wrap up a IList of string of the refersets
            IList<string> avaiRefSetList = field.AvaiRefSetTypeLstOriginal;

            if (avaiRefSetList.Count == 1)
            {
                // check self refer case
                string setName = avaiRefSetList[0];
                IBLDocumentInternal doc = field.DocumentInternal;
                // Check to see if the refer set is in the same blDocument and the set itself is embeded set.
                if (doc.IsSetInDocument(setName) && doc.IfSetIsEmbeddedSet(setName))
                {
                    referFieldList.Add(field.Name + "    internalr refernce");
                    // Ignore all internal refer, do not add into reference set list
                    return;
                }
            }

            referFieldList.Add(field.Name);
            foreach (string set in avaiRefSetList)
            {
                if (!referSetList.Contains(set))
                {
                    referSetList.Add(set);
                }
            }
        }

    }
}
