/*
 * Window that shows a string handed to its constructor, through a small view model whose
 * DisplayString raises a change notification for the binding.
 */
using System.Windows;
using System.Windows.Controls;
using Client.Lib;
using Client.Controller;

namespace Client.Commands
{
    public class ResultViewModel : ObservableObject
    {
        string _displayString = string.Empty;
        public string DisplayString
        {
            get
            {
                return _displayString;
            }
            set
            {
                _displayString = value;
                RaisePropertyChanged("DisplayString");
            }
        }
    }

    /// <summary>
    /// ResultWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ResultWindow : Window
    {
        ResultViewModel _viewModel = new ResultViewModel();

        public ResultWindow(string result)
        {
            // The text goes into the view model before InitializeComponent, and DataContext is set
            // afterwards, so the binding picks up the value when it attaches.
            this.DisplayString = result;
            InitializeComponent();
            this.DataContext = _viewModel;
        }

        /// <summary>
        /// Setting this later updates the shown text through the view model's notification.
        /// </summary>
        public string DisplayString
        {
            get
            {
                return _viewModel.DisplayString;
            }
            set
            {
                _viewModel.DisplayString = value;
            }
        }

    }
}
