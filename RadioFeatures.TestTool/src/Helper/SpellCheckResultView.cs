/*
 * Opens a read-only window listing spell check messages in a grid. The grid's columns are
 * generated from the properties of one projected row per message.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using BL.Core.Interface;

namespace RadioFeatures.TestTool.Helper
{
    /// <summary>
    /// Shows the messages of a spell check: level, code, node path, value and parameters.
    /// </summary>
    public class SpellCheckResultView : Window
    {
        public SpellCheckResultView(IList<CPSMessage> messages)
        {
            Title = "Spell Check Result (" + messages.Count + ")";
            Width = 1000;
            Height = 600;
            // The rows are copied into a list once, so later changes to messages do not show. A
            // null parameters list shows as an empty cell, and any other list as comma-separated
            // text.
            Content = new DataGrid
            {
                IsReadOnly = true,
                AutoGenerateColumns = true,
                ItemsSource = messages.Select(m => new
                {
                    Level = m.MessageLevel,
                    Code = m.MsgCode,
                    Path = m.ItemPath,
                    Value = m.ItemValue,
                    Parameters = m.parameters == null ? string.Empty : string.Join(", ", m.parameters)
                }).ToList()
            };
        }
    }
}
