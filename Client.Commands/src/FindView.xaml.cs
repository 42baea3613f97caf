/*
 * Window and view model for showing node search results. The window wraps the given command in a
 * FindViewModel, which registers itself as the command's result callback when the command is one
 * of the two find actions. The bound FindBLFieldsCommand runs the command, and the result comes
 * back through UpdateFindResultHandlerWrapper and replaces LstFindNodes. Selecting a field asks
 * the controller to jump to it. GetInvalidOnly switches the window to the invalid-node mode.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Client.Lib;
using Client.Controller;
using System.Collections.ObjectModel;
using BL.Core.Interface;

namespace Client.Commands
{
    public partial class FindView : Window
    {
        public FindView(IMenuCommand findCommand)
        {
            this.InitializeComponent();
            this.DataContext = new FindViewModel(findCommand);
        }

        /// <summary>
        /// Call after construction. Visibility.Hidden keeps the text box's layout space, unlike
        /// Collapsed.
        /// </summary>
        public void GetInvalidOnly()
        {
            this.Title = "Invalid Nodes";
            txtFind.Visibility = Visibility.Hidden;
        }
    }

    class FindViewModel : ObservableObject
    {
        ObservableCollection<INode> _lstFindFields;
        string _findString;
        IField _selectedField;
        IMenuCommand findCommand;

        public string FindString
        {
            get
            {
                return _findString;
            }
            set
            {
                _findString = value;
                RaisePropertyChanged("FindString");
            }
        }

        public IField SelectedField
        {
            get
            {
                return _selectedField;
            }
            set
            {
                // No change notification is raised here, and a null selection is stored without
                // triggering a jump.
                _selectedField = value;
                if (_selectedField != null)
                {
                    PureUIControllerSingleTon.Instance.JumpToSelectedField(_selectedField);
                }
            }
        }

        public ObservableCollection<INode> LstFindNodes
        {
            set
            {
                _lstFindFields = value;
                RaisePropertyChanged("LstFindNodes");
            }
            get
            {
                return _lstFindFields;
            }
        }

        public FindViewModel(IMenuCommand command)
        {
            this.findCommand = command;

            // Commands of any other type get no callback, so their results never reach
            // LstFindNodes.
            if (findCommand is ActionFindBLFields)
            {
                (findCommand as ActionFindBLFields).ActionCallBackHandler = UpdateFindResultHandlerWrapper;
            }

            if (findCommand is ActionFindInvalidBLNodes)
            {
                (findCommand as ActionFindInvalidBLNodes).ActionCallBackHandler = UpdateFindResultHandlerWrapper;
            }
        }

        public void UpdateFindResultHandlerWrapper(object arg)
        {
            // The 'as' cast gives null for a result that is not an IList<INode>, and the
            // ObservableCollection constructor then throws ArgumentNullException.
            this.UpdateFindResultHandler(arg as IList<INode>);
        }

        public void UpdateFindResultHandler(IList<INode> newResult)
        {
            // A new collection is built on each result, so the setter's notification makes the
            // bound list rebind.
            LstFindNodes = new ObservableCollection<INode>(newResult);
        }

        #region Commands

        public ICommand FindBLFieldsCommand
        {
            get
            {
                // A new RelayCommand is built on every get, each wrapping the same command's
                // DoAction and CanAction.
                return new RelayCommand(findCommand.DoAction, findCommand.CanAction);
            }
        }

        #endregion

    }
}
