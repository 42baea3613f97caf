/*
 * Common node contract: each element has a name, a full name, a parent and a layout. It reaches
 * its owning ICPDocument, carries a free Tag object and accepts a CPAVisitor.
 */
using BL.Compile.Interface.CPVisitor;

namespace BL.Compile.Interface
{
    public interface ICPElement
    {
        string Name { get;  set;}
        string FullName { get; set; }
        ICPElement Parent { get;  set;}
        ILayout Layout { get;  set;}
        ICPDocument Document { get; }
        object Tag { get; set; }
        void Accept(CPAVisitor vt, object context);
        void AcceptDefault(CPAVisitor vt, object context);
    }
}
