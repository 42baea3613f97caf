/*
 * Declares an option class with no fields, whose only member is an empty parameterless
 * constructor.
 */
namespace DB.Interface
{
    public class FilterOption
    {
        public FilterOption()
        {
        }
    }
}
