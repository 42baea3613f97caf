namespace NORTAVEL.Compile.Engine.CPVisitor
{
	internal delegate void DelCPItem( int index );
}
