/*
 * Finds IMenuCommand types in Client.Commands.dll by reflection and offers them either as grouped
 * test commands or as a single command looked up by type name. GetTestCommands calls
 * GetAllTestCommands, which loads the assembly from the working directory, creates every
 * qualifying type, groups the instances by the last namespace segment and sorts both groups and
 * labels. The result is then copied into observable TestCategory objects. Each instance is wrapped
 * in a RelayCommand built from its DoAction and CanAction.
 */
using Client.Lib;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Input;

namespace Client.Controller
{
    public static class TestCommandUtility
    {
        #region public method
        /// <summary>
        /// Returns an empty collection when the DLL is absent, and Items is left null on every
        /// category.
        /// </summary>
        public static ObservableCollection<TestCategory> GetTestCommands()
        {
            Dictionary<string, List<TestCommand>> TestCommandMap = GetAllTestCommands();
            ObservableCollection<TestCategory> TestCategoryList = new ObservableCollection<TestCategory>();
            
            foreach (var TestCommand in TestCommandMap)
            {
                TestCategory TestCategoryItem = new TestCategory();
                TestCategoryItem.Command = new ObservableCollection<TestCommand>();
                TestCategoryItem.GroupName = TestCommand.Key;
                foreach (TestCommand command in TestCommand.Value)
                {
                    TestCategoryItem.Command.Add(command);
                }

                TestCategoryList.Add(TestCategoryItem);
            }

            return TestCategoryList;
        }

        /// <summary>
        /// Matches on the simple type name only, ignoring namespace, and takes the first match.
        /// Returns null when nothing matches, and each call creates a fresh instance.
        /// </summary>
        public static System.Windows.Input.ICommand GetCommandByName(string name)
        {
            Assembly assembly = Assembly.LoadFrom("Client.Commands.dll");
            Type[] types = assembly.GetTypes();
            foreach (Type type in types)
            {
                if (type.Name == name)
                {
                    IMenuCommand cmd = Activator.CreateInstance(type) as IMenuCommand;
                    
                    return new RelayCommand(cmd.DoAction, cmd.CanAction);
                }
            }

            return null;
        }

        private static Dictionary<string, List<TestCommand>> GetAllTestCommands()
        {
            Dictionary<string, List<TestCommand>> CmdMap = new Dictionary<string, List<TestCommand>>();

            if (!File.Exists("Client.Commands.dll"))
                return new Dictionary<string, List<TestCommand>>();
        
            Assembly assembly = Assembly.LoadFrom("Client.Commands.dll");
            Type[] types = assembly.GetTypes();
            foreach (Type type in types)
            {
                // Keeps only types that implement an interface named IMenuCommand and no other
                // interface.
                if (type.GetInterface("IMenuCommand") != null && type.GetInterfaces().Count() == 1)
                {
                    // The group is the last namespace segment, so Client.Commands.Debug gives
                    // Debug. A namespace without dots is used whole, because LastIndexOf returns
                    // -1.
                    string GroupTag = type.Namespace.Substring(type.Namespace.LastIndexOf('.') + 1);
                    var Command = new TestCommand();
                    // Every "Cmd" occurrence is removed, so OpenFileCmd is labelled OpenFile.
                    Command.CommandLabel = type.Name.Replace("Cmd","");
                    IMenuCommand cmd = Activator.CreateInstance(type) as IMenuCommand;
                    Command.CommandAction = new RelayCommand(cmd.DoAction, cmd.CanAction);
                    if (CmdMap.ContainsKey(GroupTag))
                    {
                        CmdMap[GroupTag].Add(Command);
                    }
                    else
                    {
                        List<TestCommand> commandlist =new List<TestCommand>{Command};
                        
                        CmdMap.Add(GroupTag, commandlist);
                    }
                }
            }

            // Rebuilds the map with its keys inserted in ascending order, then sorts each group's
            // labels ordinally and case-insensitively.
            CmdMap = CmdMap.OrderBy(kpv => kpv.Key).ToDictionary(kpv => kpv.Key, kpv => kpv.Value);
            foreach (var key in CmdMap.Keys)
            {
                CmdMap[key].Sort((X, Y) => string.Compare(X.CommandLabel, Y.CommandLabel, StringComparison.OrdinalIgnoreCase));
            }

            return CmdMap;
        }
        #endregion
    }
}
