/*
 * Fills the system key manager's user keys from one of two sources and lists the keys it then
 * holds. Both buttons pass a reader delegate to Load, which runs it, hands the keys to
 * LoadUserKeys and refreshes the list. The list is also filled once when the window is built, so
 * keys loaded earlier show at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ASK.Interface;
using ASKLib;

namespace RadioFeatures.TestTool.UIControls
{
    /// <summary>
    /// Loads system keys into the system key manager: those of the key reader, or legacy key files that stand in
    /// for them, and lists the keys loaded.
    /// </summary>
    public class LoadSystemKey : Window
    {
        private readonly ListBox _keys = new ListBox { Height = 250 };

        public LoadSystemKey()
        {
            Title = "Load System Key";
            Width = 600;
            SizeToContent = SizeToContent.Height;

            Button fromReader = new Button { Content = "Read key reader", Margin = new Thickness(5) };
            // The delegate defers the read into Load's try, so a reader failure shows as a message
            // box instead of escaping the click handler.
            fromReader.Click += (s, e) => Load(() => SystemKeyManager.GetInstance().ReadHardwareKeys());
            Button fromFiles = new Button { Content = "Load key files...", Margin = new Thickness(5) };
            fromFiles.Click += (s, e) =>
            {
                Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog { Multiselect = true };
                if (dialog.ShowDialog(this) == true)
                    Load(() => SystemKeyManager.GetInstance().ReadLegacySoftwareKeys(dialog.FileNames));
            };

            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal };
            buttons.Children.Add(fromReader);
            buttons.Children.Add(fromFiles);
            StackPanel panel = new StackPanel { Margin = new Thickness(10) };
            panel.Children.Add(buttons);
            panel.Children.Add(_keys);
            Content = panel;
            ShowLoadedKeys();
        }

        private void Load(Func<IEnumerable<SystemKeyPermissionData>> read)
        {
            try
            {
                ISystemKeyManager manager = SystemKeyManager.GetInstance();
                // ToList runs the reader to the end before LoadUserKeys, so a read that throws
                // loads nothing.
                List<SystemKeyPermissionData> keys = read().ToList();
                manager.LoadUserKeys(keys);
                ShowLoadedKeys();
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, Title);
            }
        }

        private void ShowLoadedKeys()
        {
            // Each row shows a key's hex system ID, type, source and access level, sorted by
            // system ID.
            _keys.ItemsSource = SystemKeyManager.GetInstance().LoadedUserSystemKeys
                .OrderBy(k => k.SystemID)
                .Select(k => string.Format("{0}  {1}  {2}  {3}", k.SystemIDHex, k.Type, k.Source, k.AccessLevelType))
                .ToList();
        }
    }
}
