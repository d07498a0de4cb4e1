using System.Collections.Generic;

namespace SplitTesting
{
    public static class SplitTestExtensions
    {
        /// <summary>
        /// True only when the user was added to the test and the group rolled for it is the given one.
        /// </summary>
        public static bool AddedAndRolledWith<TGroups>(this SplitTest<TGroups> test, TGroups group) where TGroups : struct
        {
            return test.Added && EqualityComparer<TGroups>.Default.Equals(test.RolledGroup, group);
        }
    }
}
