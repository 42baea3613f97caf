/*
 * Generic form of the operation delegate; Document here is a type parameter name, not a concrete
 * type.
 */
namespace BL.Compile.Interface
{

    public delegate void OperationLogicFunc<Document>(Document blDoc, IFixupService sender);

}
