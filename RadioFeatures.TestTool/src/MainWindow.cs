/*
 * Builds the tool's main window and acts as the controller that the test commands read through
 * PureUIControllerSingleTon. A loaded document is shown as a tree of TreeViewItems whose Tag holds
 * the document node. Selecting an item fills the field list and the weak-type choices, and the Cur
 * properties read the selection back from the tree and the combo boxes. Every reload rebuilds the
 * whole tree, so the reload methods find the wanted node again by reference and reselect it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using BL.Core.Interface;
using Client.Controller;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace RadioFeatures.TestTool
{
    /// <summary>
    /// The test tool's main window: the command menu of Client.Commands.dll, the current document's record sets
    /// and records on the left, the selected record's fields on the right.
    /// </summary>
    public class MainWindow : Window, IPureUIController
    {
        #region private member
        private IBLDocument _document;
        private readonly ComboBox _pacTypeBox = new ComboBox { Width = 120 };
        private readonly ComboBox _regionBox = new ComboBox { Width = 120 };
        private readonly ComboBox _typeChoiceBox = new ComboBox { Width = 160 };
        private readonly TreeView _setTree = new TreeView();
        private readonly ListView _fieldList = new ListView();
        /// <summary>
        /// Holds the weak-type key and choices of the selected record set and is refreshed by
        /// ShowSelectedNode. It is the default pair, with a null key and a null list, when there
        /// are none.
        /// </summary>
        private KeyValuePair<string, IList<string>> _weakTypes;
        #endregion

        #region constructor
        public MainWindow()
        {
            // This is set before anything else so that a command run from the menu finds this
            // window. A later MainWindow would replace it.
            PureUIControllerSingleTon.Instance = this;

            Title = "RadioFeatures TestTool";
            Width = 1000;
            Height = 700;

            Menu menu = new Menu();
            foreach (TestCategory category in TestCommandUtility.GetTestCommands())
            {
                MenuItem group = new MenuItem { Header = category.GroupName };
                foreach (TestCommand command in category.Command)
                {
                    group.Items.Add(new MenuItem { Header = command.CommandLabel, Command = command.CommandAction });
                }
                menu.Items.Add(group);
            }

            // The commands' product line choices need ASTRO, LTR, TELTERA or Converged; TELTERA is the one with metadata.
            _pacTypeBox.ItemsSource = Enum.GetValues(typeof(PACType));
            _pacTypeBox.SelectedItem = PACType.TELTERA;
            _regionBox.ItemsSource = Enum.GetValues(typeof(RegionName));
            _regionBox.SelectedIndex = 0;
            ToolBar toolBar = new ToolBar();
            toolBar.Items.Add(new Label { Content = "PAC" });
            toolBar.Items.Add(_pacTypeBox);
            toolBar.Items.Add(new Label { Content = "Region" });
            toolBar.Items.Add(_regionBox);
            toolBar.Items.Add(new Label { Content = "Type" });
            toolBar.Items.Add(_typeChoiceBox);

            GridView fieldColumns = new GridView();
            fieldColumns.Columns.Add(new GridViewColumn { Header = "Field", DisplayMemberBinding = new System.Windows.Data.Binding("Key"), Width = 300 });
            fieldColumns.Columns.Add(new GridViewColumn { Header = "Value", DisplayMemberBinding = new System.Windows.Data.Binding("Value"), Width = 400 });
            _fieldList.View = fieldColumns;
            _setTree.SelectedItemChanged += (s, e) => ShowSelectedNode();

            Grid body = new Grid();
            body.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            body.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            // The tree stays in column 0 (one part) and the field list goes to column 1 (two
            // parts), so the fields get two thirds of the width.
            Grid.SetColumn(_fieldList, 1);
            body.Children.Add(_setTree);
            body.Children.Add(_fieldList);

            DockPanel root = new DockPanel();
            DockPanel.SetDock(menu, Dock.Top);
            DockPanel.SetDock(toolBar, Dock.Top);
            root.Children.Add(menu);
            root.Children.Add(toolBar);
            root.Children.Add(body);
            Content = root;
        }
        #endregion

        #region IPureUIController
        public PACType CurPACType
        {
            get { return _pacTypeBox.SelectedItem == null ? default(PACType) : (PACType)_pacTypeBox.SelectedItem; }
        }

        public RegionName CurRegion
        {
            get { return _regionBox.SelectedItem == null ? default(RegionName) : (RegionName)_regionBox.SelectedItem; }
        }

        public IBLDocument BLDocument
        {
            get { return _document; }
        }

        Window IPureUIController.MainWindow
        {
            get { return this; }
        }

        public IRecSet CurSelectedRecSet
        {
            get
            {
                INode node = SelectedNode;
                // A selected record set is returned as it is, and a selected record gives its
                // parent when that parent is a record set. Any other node, or no selection, gives
                // null.
                return node as IRecSet ?? (node is IRecord ? node.Parent as IRecSet : null);
            }
        }

        public IRecord CurSelectedRecord
        {
            get { return SelectedNode as IRecord; }
        }

        public KeyValuePair<string, object> CurSelectedTypeChoice
        {
            // The key comes from the last ShowSelectedNode call, so it belongs to the record set
            // selected at that time. The value is null when no choice is selected.
            get { return new KeyValuePair<string, object>(_weakTypes.Key, _typeChoiceBox.SelectedItem); }
        }

        public void JumpToSelectedField(IField field)
        {
            // Finds the tree item of the field's owning node. If the tree does not hold that node,
            // nothing changes.
            TreeViewItem item = FindItem(_setTree.Items, field.Parent);
            if (item == null)
                return;

            // Walks up through the parent TreeViewItems and expands each one so the target becomes
            // visible. The loop ends at the TreeView itself, which is not a TreeViewItem.
            for (TreeViewItem parent = item.Parent as TreeViewItem; parent != null; parent = parent.Parent as TreeViewItem)
            {
                parent.IsExpanded = true;
            }
            // Selecting the item raises SelectedItemChanged, which refills the field list before
            // the next line searches it by field name.
            item.IsSelected = true;
            _fieldList.SelectedItem = _fieldList.Items.Cast<KeyValuePair<string, string>>().FirstOrDefault(f => f.Key == field.Name);
            _fieldList.ScrollIntoView(_fieldList.SelectedItem);
        }

        public void ReloadUIPerInputDoc(IBLDocument doc)
        {
            _document = doc;
            RefreshUIPerDocChange();
        }

        public void ReloadUIBySetChange(ISet set)
        {
            // The rebuild creates new tree items, so the set is found again through the Tag
            // references and selected. Nothing is selected if the set is no longer in the
            // document.
            RefreshUIPerDocChange();
            TreeViewItem item = FindItem(_setTree.Items, set);
            if (item != null)
                item.IsSelected = true;
        }

        public void SelectLeftViewNodeChangedByNavView()
        {
            // The selected node is kept before the rebuild because clearing the tree drops the
            // selection.
            INode selected = SelectedNode;
            RefreshUIPerDocChange();
            TreeViewItem item = FindItem(_setTree.Items, selected);
            if (item != null)
                item.IsSelected = true;
        }

        public void RefreshUIPerDocChange()
        {
            _setTree.Items.Clear();
            _fieldList.ItemsSource = null;
            // The tree and the list are cleared first, so a null document leaves an empty view
            // while the title keeps its last text.
            if (_document == null)
                return;

            Title = "RadioFeatures TestTool - " + _document.DocumentName;
            foreach (IRecSet set in _document.GetTopSetList())
            {
                _setTree.Items.Add(CreateSetItem(set));
            }
        }
        #endregion

        #region private method
        private INode SelectedNode
        {
            get
            {
                TreeViewItem item = _setTree.SelectedItem as TreeViewItem;
                return item == null ? null : item.Tag as INode;
            }
        }

        private static TreeViewItem CreateSetItem(ISet set)
        {
            // The Tag keeps the document node. SelectedNode, FindItem and the Cur properties all
            // read the node back from it.
            TreeViewItem setItem = new TreeViewItem { Header = set.Name, Tag = set };
            IRecSet recSet = set as IRecSet;
            if (recSet != null)
            {
                foreach (IRecord record in recSet)
                {
                    // A record shows its name and record number, as in "name [3]". Its child sets
                    // are added recursively, so the whole document tree is built at once.
                    TreeViewItem recordItem = new TreeViewItem { Header = record.Name + " [" + record.RecNum + "]", Tag = record };
                    foreach (ISet child in record.SetsCollection.Values)
                    {
                        recordItem.Items.Add(CreateSetItem(child));
                    }
                    setItem.Items.Add(recordItem);
                }
            }
            else if (set is INodeSet)
            {
                foreach (ISet child in ((INodeSet)set).SetsCollection.Values)
                {
                    setItem.Items.Add(CreateSetItem(child));
                }
            }

            return setItem;
        }

        private static TreeViewItem FindItem(ItemCollection items, INode node)
        {
            foreach (TreeViewItem item in items)
            {
                // Tag is typed object, so this is a reference comparison. The search is
                // depth-first and returns the first item that holds the node.
                if (item.Tag == node)
                    return item;

                TreeViewItem found = FindItem(item.Items, node);
                if (found != null)
                    return found;
            }

            return null;
        }

        private void ShowSelectedNode()
        {
            INodeSet nodeSet = SelectedNode as INodeSet;
            // Only a node set shows fields. Each value is turned into text by Convert.ToString,
            // which gives an empty string for null.
            _fieldList.ItemsSource = nodeSet == null
                ? null
                : nodeSet.FieldsCollection.Values.Select(f => new KeyValuePair<string, string>(f.Name, Convert.ToString(f.GetFieldValue()))).ToList();

            IRecSet recSet = CurSelectedRecSet;
            // Choices are offered only for a record set that is a weak-type table. Otherwise the
            // default pair clears the type box.
            _weakTypes = recSet != null && recSet.IsWeakTypeTable
                ? recSet.GetAvailableWeakTypes(false)
                : new KeyValuePair<string, IList<string>>();
            _typeChoiceBox.ItemsSource = _weakTypes.Value;
            _typeChoiceBox.SelectedIndex = _weakTypes.Value == null ? -1 : 0;
        }
        #endregion
    }
}
