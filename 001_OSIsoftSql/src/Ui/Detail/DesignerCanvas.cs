using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using OSIsoft.Sql.PIRelationalSearches;

namespace OSIsoft.Sql.Ui.Detail
{
    /// <summary>
    /// The query builder's drawing surface. A search dragged from the relational search list drops
    /// here as a QueryBuilderSearch inside a DesignerItem; clicks select the items, and every change
    /// is announced through OnChange.
    /// </summary>
    public class DesignerCanvas : Canvas
    {
        public event OnChangeEventHandler OnChange;

        public DesignerCanvas()
        {
            AllowDrop = true;
        }

        public IEnumerable<ISelectable> SelectedItems
        {
            get { return Children.OfType<ISelectable>().Where(item => item.IsSelected).ToList(); }
        }

        public void NotifyOnChange(string info)
        {
            if (OnChange != null)
            {
                OnChange(this, new OnChangeEventArgs());
            }
        }

        /// <summary>Hands this canvas's OnChange subscribers on to a canvas that replaces it.</summary>
        internal void MoveSubscribersTo(DesignerCanvas replacement)
        {
            replacement.OnChange += OnChange;
            OnChange = null;
        }

        /// <summary>Selects the item pressed; with Ctrl it toggles the item and keeps the others.</summary>
        public void newItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ISelectable item = sender as ISelectable;
            if ((Keyboard.Modifiers & ModifierKeys.Control) != 0)
            {
                item.IsSelected = !item.IsSelected;
            }
            else if (!item.IsSelected)
            {
                ClearSelection();
                item.IsSelected = true;
            }
        }

        /// <summary>A press ends a move or a resize of the item, which changes the layout.</summary>
        public void newItem_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            NotifyOnChange("OnChange");
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Source == this)
            {
                ClearSelection();
                Focus();
            }
        }

        protected override void OnDrop(DragEventArgs e)
        {
            base.OnDrop(e);
            DragObject dragObject = e.Data.GetData(typeof(DragObject)) as DragObject;
            if (dragObject == null || string.IsNullOrEmpty(dragObject.Xaml))
            {
                return;
            }
            RelationalSearchInfo info = XamlReader.Parse(dragObject.Xaml) as RelationalSearchInfo;
            if (info == null)
            {
                return;
            }
            QueryBuilderSearch queryBuilderSearch = new QueryBuilderSearch(new PISearchFactory().CreateSearch(info.CategoryName, info.Name));
            queryBuilderSearch.SearchCategoryName = info.CategoryName;

            DesignerItem newItem = new DesignerItem { Content = queryBuilderSearch };
            Point position = e.GetPosition(this);
            SetLeft(newItem, Math.Max(0, position.X));
            SetTop(newItem, Math.Max(0, position.Y));
            Children.Add(newItem);

            ClearSelection();
            newItem.IsSelected = true;
            e.Handled = true;
            NotifyOnChange("OnChange");
        }

        /// <summary>Grows to hold every item, so that the scroll viewer around it can scroll.</summary>
        protected override Size MeasureOverride(Size constraint)
        {
            Size size = new Size();
            foreach (UIElement element in InternalChildren)
            {
                element.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                double left = GetLeft(element);
                double top = GetTop(element);
                size.Width = Math.Max(size.Width, (double.IsNaN(left) ? 0 : left) + element.DesiredSize.Width);
                size.Height = Math.Max(size.Height, (double.IsNaN(top) ? 0 : top) + element.DesiredSize.Height);
            }
            return size;
        }

        private void ClearSelection()
        {
            foreach (ISelectable item in SelectedItems)
            {
                item.IsSelected = false;
            }
        }
    }
}
