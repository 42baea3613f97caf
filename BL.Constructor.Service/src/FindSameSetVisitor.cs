/*
 * Searches the visited record sets for one with the given name and sets Exist when it is found
 * with content. Without recursion, a matching header or set counts if it has children. With
 * recursion, only full sets count, and only when each record set nested among their children is
 * populated. Exist is never reset, so one match holds for the rest of the walk.
 */
using BL.Core.Interface;

namespace BL.Constructor.Service
{
    public class FindSameSetVisitor : Visitor
    {
        private string _setName;

        private bool _isRecursion;
        public bool Exist { get; set; }
        public FindSameSetVisitor(string setName, bool isRecursion)
        {
            Exist = false;
            _setName = setName;
            _isRecursion = isRecursion;
        }

        public override void VisitRecSetHeader(IRecSet set)
        {
            if (!_isRecursion &&
                set.Name == _setName &&
                set.Children != null &&
                set.Children.Length != 0)
            {
                Exist = true;
            }
        }
        public override void VisitRecSet(IRecSet set)
        {
            if (!_isRecursion &&
                set.Name == _setName &&
                set.Children != null &&
                set.Children.Length != 0)
            {
                Exist = true;
            }
            // In recursion mode an empty Children array still matches, because CheckRefSetIsLoaded
            // has nothing to check and returns true.
            if (_isRecursion && set.Name == _setName && set.Children != null && CheckRefSetIsLoaded(set))
            {
                Exist = true;
            }
        }
        /// <summary>
        /// Looks exactly one level down: any IRecSet among a child's children with null or empty
        /// Children fails the whole set.
        /// </summary>
        private bool CheckRefSetIsLoaded(IRecSet set)
        {
            for (int i = 0; i < set.Children.Length; i++)
            {
                foreach (var item in set.Children[i].Children)
                {
                    if (item is IRecSet)
                    {
                        if ((item as IRecSet).Children == null || (item as IRecSet).Children.Length == 0)
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }
    }
}
