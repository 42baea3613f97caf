/*
 * Named group of test commands for display, with an optional nested subgroup collection.
 */
using System.Collections.ObjectModel;

namespace Client.Controller
{
    public class TestCategory
    {
        public string GroupName { get; set; }
        public ObservableCollection<TestCommand> Command { get; set; }
        public ObservableCollection<TestCategory> Items { get; set; }
    }
}
