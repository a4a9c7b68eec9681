/*
 * View model for a tree of schema objects with tri-state checkboxes. Setting IsChecked to true or
 * false pushes that state down to every descendant. Each ancestor then recomputes its own state
 * from its children and becomes null when they differ. Initialize must run after the Children
 * lists are filled, because it links each child to its parent and sets the starting state without
 * raising notifications.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.ComponentModel.Design;

namespace OSIsoft.Sql.Ui
{
    internal class SchemaExplorerTreeViewModel : INotifyPropertyChanged
    {
        SchemaExplorerTreeViewModel _parent;

        public string ObjectType { get; private set; }
        public string Catalog { get; private set; }
        public string Schema { get; private set; }
        public string Name { get; private set; }
        public string GroupName { get; private set; }
        /// <summary>
        /// Without a Name the group label is shown. Otherwise the result is three spaces and then
        /// the bracketed schema and name, so "dbo" and "T" give "   [dbo].[T]".
        /// </summary>
        public string FullName { get { return string.IsNullOrEmpty(Name) ? GroupName : string.Format(@"   {0}{1}", string.IsNullOrEmpty(Schema) ? "" : "[" + Schema + "]." , string.IsNullOrEmpty(Name) ? "" : "[" + Name + "]"); } }

        private bool? _isChecked = false;

        public string ToolTip { get; set; }
        public string StatusImage { get; private set; }
        public string Status { get; set; }
        public List<SchemaExplorerTreeViewModel> Children { get; private set; }
        public bool IsInitiallySelected { get; private set; }

        /// <summary> Gets/sets the state of the associated UI toggle (ex. CheckBox). The return value is calculated based on the check state of all child TreeViewItems. Setting this property to true or false will set all children to the same check state, and setting it to any value will cause the parent to verify its check state. </summary>
        public bool? IsChecked
        {
            get { return _isChecked; }
            set { SetIsChecked(value, true, true); }
        }

        internal bool IgnorePropertyChanged { get; private set; }

        private void SetIsChecked(bool? value, bool updateChildren, bool updateParent)
        {
            // Returning on an unchanged value ends the upward and downward recursion.
            if (value == _isChecked)
                return;

            _isChecked = value;

            // Only true or false cascade down; a null (mixed) state leaves the children untouched.
            if (updateChildren && _isChecked.HasValue)
            {
                // The flag is raised on this node while its children change. The children are
                // called with updateParent false, so they don't re-verify this node in the middle
                // of the cascade.
                IgnorePropertyChanged = true;
                Children.ForEach(c => c.SetIsChecked(_isChecked, true, false));
                IgnorePropertyChanged = false;
            }

            if (updateParent && _parent != null)
                _parent.VerifyCheckedState();

            NotifyPropertyChanged("IsChecked");
        }

        private void VerifyCheckedState()
        {
            // If all children share one state, that state is used; any difference gives null. For
            // example true, true, false gives null, and a node with no children also gets null.
            bool? state = null;
            for (int i = 0; i < Children.Count; ++i)
            {
                bool? current = Children[i].IsChecked;
                if (i == 0)
                    state = current;
                else if (state != current)
                {
                    state = null;
                    break;
                }
            }
            // updateChildren is false so the computed state never overwrites the children;
            // updateParent is true so the check continues up the tree.
            SetIsChecked(state, false, true);
        }

        private SchemaExplorerTreeViewModel()
        {
            Status = "Null";            
            Children = new List<SchemaExplorerTreeViewModel>();
        }

        internal SchemaExplorerTreeViewModel(string objectType, string catalog, string schema, string name, string groupName)
        {
            ObjectType = objectType;
            Catalog = catalog;
            Schema = schema;
            Name = name;
            GroupName = groupName;            
            Status = "Null";
            Children = new List<SchemaExplorerTreeViewModel>();
        }

        internal void Initialize(bool? isChecked)
        {
            // The field is set directly, so no PropertyChanged is raised and no parent check runs.
            _isChecked = isChecked;
            foreach (SchemaExplorerTreeViewModel child in Children)
            {
                child._parent = this;
                child.Initialize(isChecked);
            }
        }

        public static List<string> GetTree()
        {
            var result = new List<string>();
            

            return result;
        }

        private void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }   

        #region INotifyPropertyChanged Implementation

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
