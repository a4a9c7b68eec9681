/*
 * FindVisualChild searches depth first for the first visual descendant of the requested type. It
 * checks each child in order and searches that child's whole subtree before moving to the next
 * sibling, and returns null if there is none. CheckedListItem holds a caption and a check flag for
 * each checkbox list row.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace OSIsoft.Sql.Ui
{
    public static class HelperClass
    {
        public static childItem FindVisualChild<childItem>(DependencyObject obj) where childItem : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                if (child != null && child is childItem)
                    return (childItem)child;
                else
                {
                    childItem childOfChild = FindVisualChild<childItem>(child);
                    if (childOfChild != null)
                        return childOfChild;
                }
            }
            return null;
        }
    }


    /// <summary>
    /// Row item for the checkbox list. Its Caption is what ElementTransposeFunctions returns for
    /// checked rows.
    /// </summary>
    public class CheckedListItem
    {
        public Guid Id { get; set; }
        public string Caption { get; set; }
        public bool IsChecked { get; set; }
    }
}
