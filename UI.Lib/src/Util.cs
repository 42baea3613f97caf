using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;

namespace UI.Lib
{
    public static class Util
    {
        /// <summary>
        /// Writes the value that the focused editor holds into its bound field, so that a save or an undo
        /// that follows sees it (a text box writes back only when it loses focus).
        /// </summary>
        public static void SaveFieldWithFocus()
        {
            DependencyObject focused = Keyboard.FocusedElement as DependencyObject;
            if (focused == null)
                return;

            DependencyProperty property = focused is TextBox ? TextBox.TextProperty
                : focused is ComboBox ? (((ComboBox)focused).IsEditable ? ComboBox.TextProperty : Selector.SelectedItemProperty)
                : focused is ToggleButton ? ToggleButton.IsCheckedProperty
                : null;
            if (property == null)
                return;

            BindingExpression binding = BindingOperations.GetBindingExpression(focused, property);
            if (binding != null)
                binding.UpdateSource();
        }
    }
}
