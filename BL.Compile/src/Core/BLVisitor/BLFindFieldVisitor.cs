/*
 * Visitor that sets Found once it visits any field whose Name equals the search string given at
 * construction; after that Found stays true for this instance.
 */
using System;
using BL.Core.Interface;
using BL.Compile.Definitions;

namespace BL.Compile.Core.BLVisitor
{
    class BLFindFieldVisitor : Visitor
    {
        public bool Found { get; private set; }
        string findString = String.Empty;

        public BLFindFieldVisitor(string _findStr)
        {
            this.findString = _findStr;
        }

        public override void VisitField(IField field)
        {
            if (field.Name == this.findString)
            {
                this.Found = true;
            }
        }
    }
}
