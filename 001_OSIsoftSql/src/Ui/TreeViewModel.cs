/*
 * Models one node of a tri-state check tree of database objects. Group nodes have only a GroupName
 * and hold Children, while object nodes carry the object's identity and Parameters. Checking a
 * node pushes the value down to its descendants and then asks the parent to recompute its own
 * state, which becomes null when its children disagree. Initialize must be called on the root
 * after Children are filled, because it sets the parent links that upward updates rely on.
 */
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.ComponentModel;

namespace OSIsoft.Sql.Ui
{
    /// <summary>
    /// Object Type: one of View, Transpose Function, Transpose Function Table.
    /// Catalog: catalog name.
    /// Schema: schema name, might be empty for default schemas (DataT, MetaData).
    /// Name: name of the custom database object.
    /// FullName: a collection of grouping labels as string after object type. This is used for display purpose.
    /// Parameters: a collection of strings for all input parameters depending on object type.
    /// </summary>
    public class TreeViewModel : INotifyPropertyChanged
    {
        private TreeViewModel _parent;
        // persistent state
        public String ObjectType { get; private set; }
        public String Catalog { get; private set; }
        public String Schema { get; private set; }
        public String Name { get; private set; }
        public String GroupName { get; private set; }
        /// <summary>
        /// Group nodes show their GroupName, and object nodes show an indented bracketed name. E.g.
        /// schema S and name V give "   [S].[V]", and no schema gives "   [V]".
        /// </summary>
        public String FullName
        {
            get
            {
                if (String.IsNullOrEmpty(this.Name))
                {
                    return this.GroupName;
                }
                else
                {
                    return String.Format("   {0}{1}", String.IsNullOrEmpty(this.Schema) ? "" : "[" + this.Schema + "].", String.IsNullOrEmpty(this.Name) ? "" : "[" + this.Name + "]");
                }
            }
        }
        public Parameters Parameters { get; private set; }
        public String ToolTip { get; set; }
        public String StatusImage { get; private set; }
        public String Status { get; set; }
        public List<TreeViewModel> Children { get; private set; }
        public bool IsInitiallySelected { get; private set; }

        /// <summary>
        /// True only while a node is pushing its value down to its children.
        /// </summary>
        internal bool IgnorePropertyChanged { get; private set; }

        #region GUI "checked" things
        // implementation specific
        private bool? _isChecked = false;
        public bool? IsChecked
        {
            get { return this._isChecked; }
            set { this.SetIsChecked(value, true, true); }
        }

        void SetIsChecked(bool? value, bool updateChildren, bool updateParent)
        {
            // An unchanged value returns without propagating or notifying.
            if (value == _isChecked)
                return;

            _isChecked = value;

            // A null (indeterminate) value is never pushed down, so the children keep their
            // states. Children are updated with updateParent false, so this node's parent is
            // re-verified once, after all of them, rather than once per child.
            if (updateChildren && _isChecked.HasValue)
            {
                this.IgnorePropertyChanged = true;
                Children.ForEach(c => c.SetIsChecked(_isChecked, true, false));
                this.IgnorePropertyChanged = false;
            }

            // E.g. checking one of two unchecked siblings makes the parent null. Checking the
            // second makes it true, and that change then moves up to the grandparent.
            if (updateParent && _parent != null)
            {
                _parent.VerifyCheckedState();
            }

            this.NotifyPropertyChanged("IsChecked");
        }

        void VerifyCheckedState()
        {
            // If all children share a value, that value becomes the state, and any mismatch gives
            // null. With no children, the state stays null.
            bool? state = null;
            for (int i = 0; i < Children.Count; ++i)
            {
                bool? current = Children[i].IsChecked;
                if (i == 0)
                {
                    state = current;
                }
                else if (state != current)
                {
                    state = null;
                    break;
                }
            }
            // updateChildren is false so the derived state is not pushed back down over the
            // children that produced it.
            SetIsChecked(state, false, true);
        }
        #endregion

        #region construcros
        private TreeViewModel() 
        {
            this.Status = "Null";
            this.Children = new List<TreeViewModel>();
        }
        
        internal TreeViewModel(String objectType, String catalog, String schema, String name, String groupName, Parameters parameters)
        {
            this.ObjectType = objectType;
            this.Catalog = catalog;
            this.Schema = schema;
            this.Name = name;
            this.GroupName = groupName;
            this.Status = "Null";
            this.Children = new List<TreeViewModel>();
            this.Parameters = parameters;
        }

        internal void Initialize(bool? isChecked)
        {
            // Sets the field directly, so no notification or propagation occurs. Every descendant
            // receives the same state and a link to its parent.
            _isChecked = isChecked;

            foreach (TreeViewModel child in this.Children)
            {
                child._parent = this;
                child.Initialize(isChecked);
            }
        }
        #endregion

        /// <summary>
        /// Get the tree representations of the different database objects.
        /// </summary>
        /// <returns>A list of the different database objects.</returns>
        public static List<String> GetTree()
        {
            List<String> result = new List<String>();

            return result;
        }

        #region INotifyPropertyChanged Members
        private void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(info));
        }
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
    }
}
