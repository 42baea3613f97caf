/*
 * Declares a callback type taking an item index and returning nothing.
 */
namespace BL.Compile.Engine.CPVisitor
{
	internal delegate void DelCPItem( int index );
}
