/*
 * Declares an empty public class with no members or behaviour.
 */
namespace ZalraTia
{
    public class Class1
    {
    }
}
