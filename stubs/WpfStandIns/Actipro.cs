// STAND-INS for ActiproSoftware's WPF controls (Docking, Grids, Editors, Themes), which no registry serves.
// Only what the TView WPF client uses, each a plain WPF control that shows its content: docking windows
// are tabs, the tree list view is a tree view, the property grid lists its property models. With the real
// packages, reference them instead of this project.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.actiprosoftware.com/winfx/xaml/docking", "ActiproSoftware.Windows.Controls.Docking")]
[assembly: XmlnsDefinition("http://schemas.actiprosoftware.com/winfx/xaml/grids", "ActiproSoftware.Windows.Controls.Grids")]
[assembly: XmlnsDefinition("http://schemas.actiprosoftware.com/winfx/xaml/editors", "ActiproSoftware.Windows.Controls.Editors")]

namespace ActiproSoftware.Products
{
    public static class ActiproLicenseManager
    {
        /// <summary>The stand-in holds no licensed code, so nothing here is unlocked by a licence.</summary>
        public static void RegisterLicense(string licensee, string licenseKey)
        {
        }
    }
}

namespace ActiproSoftware.Windows.Controls.Docking
{
    public class DockSite : ContentControl
    {
        public ObservableCollection<ToolWindowContainer> AutoHideLeftContainers { get; } = new ObservableCollection<ToolWindowContainer>();

        public event EventHandler<DockingWindowsEventArgs> WindowsClosing;

        /// <summary>The document windows opened on this dock site.</summary>
        public ObservableCollection<DocumentWindow> DocumentWindows { get; } = new ObservableCollection<DocumentWindow>();

        public DockSite()
        {
            DocumentWindows.CollectionChanged += (sender, e) =>
            {
                foreach (DocumentWindow window in e.NewItems ?? new DocumentWindow[0])
                    window.DockSite = this;
            };
        }

        internal void OnWindowsClosing(DockingWindow window)
        {
            WindowsClosing?.Invoke(this, new DockingWindowsEventArgs(window));
        }
    }

    public class DockingWindowsEventArgs : EventArgs
    {
        public DockingWindowsEventArgs(DockingWindow window)
        {
            Windows = new ReadOnlyCollection<DockingWindow>(new[] { window });
        }

        public ReadOnlyCollection<DockingWindow> Windows { get; private set; }
    }

    public enum SizeToContentModes { None, Width, Height, Horizontal = Width, Vertical = Height, Both }

    public class DockingWindow : TabItem
    {
        public string Title { get { return Header as string; } set { Header = value; } }
        public string TabText { get { return Title; } set { Title = value; } }
        public SizeToContentModes SizeToContentModes { get; set; }

        public DockingWindow()
        {
        }

        public DockingWindow(DockSite dockSite) : this()
        {
            DockSite = dockSite;
        }

        public DockSite DockSite { get; internal set; }

        /// <summary>Shows the window as a tab of the first tab container of its dock site.</summary>
        public void Open()
        {
            if (DockSite != null && Parent == null)
            {
                // Every docking window, tool windows included, goes into the first
                // TabbedMdiContainer found in the dock site's logical tree, and if there is none,
                // Open shows nothing; Actipro's dock site instead docks tool windows in tool
                // window containers beside the documents.
                TabControl host = FindTabs(DockSite);
                if (host != null)
                    host.Items.Add(this);
            }
        }

        public void Activate(bool focus = true)
        {
            Open();
            IsSelected = true;
            if (focus)
                Focus();
        }

        /// <summary>The stand-in shows a floating window as a tab, where it already is.</summary>
        public void Float()
        {
            IsSelected = true;
        }

        public void Close()
        {
            DockSite?.OnWindowsClosing(this);
            (Parent as TabControl)?.Items.Remove(this);
        }

        private static TabControl FindTabs(DependencyObject root)
        {
            foreach (object child in LogicalTreeHelper.GetChildren(root))
            {
                if (child is TabbedMdiContainer tabs)
                    return tabs;
                if (child is DependencyObject element && FindTabs(element) is TabControl found)
                    return found;
            }
            return null;
        }
    }

    public class DocumentWindow : DockingWindow
    {
        public DocumentWindow()
        {
        }

        public DocumentWindow(DockSite dockSite) : base(dockSite)
        {
            dockSite.DocumentWindows.Add(this);
        }
    }

    public class ToolWindow : DockingWindow
    {
        public ToolWindow()
        {
        }

        public ToolWindow(DockSite dockSite) : base(dockSite)
        {
        }
    }

    public class SplitContainer : StackPanel
    {
        public SplitContainer()
        {
            // No splitters are placed between the children, so they keep their own sizes and
            // cannot be dragged, unlike Actipro's SplitContainer, whose panes are resized by
            // splitters.
            Orientation = Orientation.Horizontal;
        }
    }

    public class Workspace : ContentControl
    {
    }

    public class TabbedMdiHost : ContentControl
    {
    }

    public class TabbedMdiContainer : TabControl
    {
    }

    public class ToolWindowContainer : TabControl
    {
        public ItemCollection Windows { get { return Items; } }
    }
}

namespace ActiproSoftware.Windows.Controls.Editors
{
    /// <summary>A date and time entry: a text box whose text is the Value.</summary>
    public class DateTimeEditBox : TextBox
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(nameof(Value), typeof(DateTime?), typeof(DateTimeEditBox),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((DateTimeEditBox)d).Text = e.NewValue?.ToString()));

        public DateTime? Value { get { return (DateTime?)GetValue(ValueProperty); } set { SetValue(ValueProperty, value); } }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            if (DateTime.TryParse(Text, out DateTime value) && value != Value)
                Value = value;
        }
    }
}

namespace ActiproSoftware.Windows.Controls.Grids
{
    public class TreeListViewColumn
    {
        public object Header { get; set; }
        public BindingBase DisplayMemberBinding { get; set; }
    }

    public class TreeListBoxItemMenuEventArgs : EventArgs
    {
        public TreeListBoxItemMenuEventArgs(object item)
        {
            Item = item;
        }

        public object Item { get; private set; }
        public ContextMenu Menu { get; set; }
        public Visibility ItemVisibility { get; set; }
    }

    /// <summary>A tree of the items under RootItem, each shown through the first column's binding.</summary>
    public class TreeListView : TreeView
    {
        /// <summary>
        /// The columns are only collected here: no header row is drawn and no column binding is
        /// applied, unlike Actipro's TreeListView, which shows each column.
        /// </summary>
        public ObservableCollection<TreeListViewColumn> Columns { get; } = new ObservableCollection<TreeListViewColumn>();

        /// <summary>The selected item; setting it selects the item's row where the row exists.</summary>
        public new object SelectedItem
        {
            get { return base.SelectedItem; }
            set
            {
                // ContainerFromItem finds only rows at the top level, so setting a nested item, or
                // one whose row is not yet generated, selects nothing here, whereas Actipro's
                // TreeListView selects it.
                if (ItemContainerGenerator.ContainerFromItem(value) is TreeViewItem row)
                    row.IsSelected = true;
            }
        }
        public event EventHandler<TreeListBoxItemMenuEventArgs> ItemMenuRequested;

        private object rootItem;
        public object RootItem
        {
            get { return rootItem; }
            set
            {
                rootItem = value;
                ItemsSource = value == null ? null : new[] { value };
            }
        }

        public TreeListView()
        {
            ContextMenuOpening += (sender, e) =>
            {
                TreeListBoxItemMenuEventArgs args = new TreeListBoxItemMenuEventArgs(SelectedItem);
                ItemMenuRequested?.Invoke(this, args);
                if (args.Menu == null || args.Menu.Items.Count == 0)
                    e.Handled = true;
                else
                    ContextMenu = args.Menu;
            };
        }
    }
}

namespace ActiproSoftware.Windows.Controls.Grids.PropertyData
{
    public interface IPropertyModel
    {
        string Name { get; }
        string Category { get; }
        object Value { get; set; }
        bool IsValueReadOnly { get; }
    }

    public interface IDataFactoryRequest
    {
    }

    /// <summary>A property of an object, seen through its PropertyDescriptor.</summary>
    public class PropertyDescriptorPropertyModel : IPropertyModel, INotifyPropertyChanged
    {
        public PropertyDescriptorPropertyModel(object target, PropertyDescriptor propertyDescriptor)
        {
            Target = target;
            PropertyDescriptor = propertyDescriptor;
        }

        public object Target { get; private set; }
        public PropertyDescriptor PropertyDescriptor { get; private set; }
        public event PropertyChangedEventHandler PropertyChanged;

        public virtual string Name { get { return PropertyDescriptor.DisplayName; } }
        public virtual string Category { get { return PropertyDescriptor.Category; } }
        public virtual bool IsValueReadOnly { get { return PropertyDescriptor.IsReadOnly; } }

        public object Value
        {
            get { return PropertyDescriptor.GetValue(Target); }
            set
            {
                PropertyDescriptor.SetValue(Target, Convert.ChangeType(value, PropertyDescriptor.PropertyType));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Value)));
            }
        }
    }

    /// <summary>Lists the property models of an object; derived factories choose them.</summary>
    public class TypeDescriptorFactory
    {
        protected virtual IList<IPropertyModel> GetPropertyModels(object dataObject, IDataFactoryRequest request)
        {
            return TypeDescriptor.GetProperties(dataObject).Cast<PropertyDescriptor>()
                .Select(p => (IPropertyModel)new PropertyDescriptorPropertyModel(dataObject, p)).ToList();
        }

        public IList<IPropertyModel> GetProperties(object dataObject)
        {
            return GetPropertyModels(dataObject, null);
        }
    }
}

namespace ActiproSoftware.Windows.Controls.Grids
{
    using ActiproSoftware.Windows.Controls.Grids.PropertyData;

    /// <summary>Lists the property models that its data factory gives for DataObject: a name and an editable value each.</summary>
    public class PropertyGrid : ItemsControl
    {
        public static readonly DependencyProperty DataObjectProperty = DependencyProperty.Register(nameof(DataObject), typeof(object), typeof(PropertyGrid),
            new PropertyMetadata(null, (d, e) => ((PropertyGrid)d).Refresh()));
        private TypeDescriptorFactory dataFactory = new TypeDescriptorFactory();

        public object DataObject
        {
            get { return GetValue(DataObjectProperty); }
            set { SetValue(DataObjectProperty, value); }
        }

        public TypeDescriptorFactory DataFactory
        {
            get { return dataFactory; }
            set
            {
                dataFactory = value;
                Refresh();
            }
        }

        public PropertyGrid()
        {
            ItemTemplate = (DataTemplate)XamlReader.Parse(
                "<DataTemplate xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation'><DockPanel>" +
                "<TextBlock Width='220' Text='{Binding Category}' DockPanel.Dock='Left'/><TextBlock Width='160' Text='{Binding Name}' DockPanel.Dock='Left'/>" +
                "<TextBox Text='{Binding Value}' IsReadOnly='{Binding IsValueReadOnly, Mode=OneWay}'/></DockPanel></DataTemplate>");
        }

        public void Refresh()
        {
            ItemsSource = DataObject == null ? null : dataFactory.GetProperties(DataObject);
        }
    }
}

namespace ActiproSoftware.Windows
{
    /// <summary>An observable collection (the stand-in does not defer its notifications).</summary>
    public class DeferrableObservableCollection<T> : ObservableCollection<T>
    {
    }
}

namespace ActiproSoftware.Windows.Controls.Grids.PropertyData
{
    public interface IDataModel
    {
        string Name { get; }
    }

    public interface ICategoryModel : IDataModel
    {
    }

    /// <summary>Orders a property grid's rows by name.</summary>
    public class DataModelSortComparer : IComparer<IDataModel>
    {
        public virtual int Compare(IDataModel x, IDataModel y)
        {
            return string.Compare(x?.Name, y?.Name, StringComparison.CurrentCulture);
        }
    }
}
