using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using ActiproSoftware.Windows.Controls.Grids;

namespace TViewClient_A
{
    /// <summary>
    /// A node of the TV2 explorer tree: a name and a value, the kind of item it stands for, and its
    /// children. Derived nodes add their context-menu items.
    /// </summary>
    public class TreeNodeModel : INotifyPropertyChanged
    {
        private string name;
        private string value;
        private bool isExpanded;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Name
        {
            get { return name; }
            set { name = value; NotifyPropertyChanged("Name"); }
        }

        public string Value
        {
            get { return value; }
            set { this.value = value; NotifyPropertyChanged("Value"); }
        }

        public TV2ItemType Type { get; set; }

        public bool IsExpanded
        {
            get { return isExpanded; }
            set { isExpanded = value; NotifyPropertyChanged("IsExpanded"); }
        }

        public ObservableCollection<TreeNodeModel> Children { get; } = new ObservableCollection<TreeNodeModel>();

        public void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>Adds this node's items to the context menu that the tree asks for.</summary>
        public virtual void BuildContextMenu(object sender, TreeListBoxItemMenuEventArgs e, MainWindow mWindow)
        {
        }
    }

    /// <summary>A checkable node whose check, once set, goes to all its checkable children.</summary>
    public class ThreeStateCheckableTreeNodeModel : CheckableTreeNodeModel
    {
        public ThreeStateCheckableTreeNodeModel()
        {
            IsCheckable = true;
            PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "IsChecked" && IsChecked.HasValue)
                    CheckableTreeManager.CheckChildren(this, IsChecked);
            };
        }
    }

    /// <summary>Keeps the checks of a tree in step.</summary>
    public static class CheckableTreeManager
    {
        public static void CheckChildren(TreeNodeModel node, bool? isChecked)
        {
            foreach (CheckableTreeNodeModel child in node.Children.OfType<CheckableTreeNodeModel>())
                child.IsChecked = isChecked;
        }
    }
}
