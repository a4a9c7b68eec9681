/*
 * Resizes the selected designer items when one of the thumbs around an item is dragged. The
 * thumb's own alignment picks the edge it moves: Top and Left shift the item's canvas position and
 * change its size to match, while Bottom and Right change only the size. CalculateDragLimits first
 * finds limits shared by every selected item. This way the whole selection resizes by the same
 * amount, no item shrinks below its minimum size, and none moves past the canvas's top or left
 * edge.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace OSIsoft.Sql.Ui.Detail
{
  public class ResizeThumb : Thumb
  {
    public ResizeThumb()
    {
      this.DragDelta += new DragDeltaEventHandler(this.ResizeThumb_DragDelta);
    }

    private void ResizeThumb_DragDelta(object sender, DragDeltaEventArgs e)
    {
      DesignerItem designerItem = this.DataContext as DesignerItem;
      DesignerCanvas designerCanvas = VisualTreeHelper.GetParent(designerItem) as DesignerCanvas;
      // Acts only when the thumb's item is selected and sits directly on a DesignerCanvas;
      // otherwise the event is left unhandled.
      if ((designerItem != null) && (designerCanvas != null) && designerItem.IsSelected)
      {
        double minLeft, minTop, minDeltaHorizontal, minDeltaVertical;

        var selectedDesignerItems = from p in designerCanvas.SelectedItems.Where(item => item is DesignerItem)
                                    select p; 

        CalculateDragLimits(selectedDesignerItems, out minLeft, out minTop,
                                out minDeltaHorizontal, out minDeltaVertical);

        foreach (DesignerItem item in selectedDesignerItems)
        {
          if (item != null)
          {
            double deltaVertical, deltaHorizontal;

            switch (VerticalAlignment)
            {
              case VerticalAlignment.Bottom:
                // Dragging down gives a negative delta, so the height grows, while dragging up is
                // capped by minDeltaVertical. For example, with ActualHeight 70, MinHeight 50 and
                // a drag of -30, the delta is min(30, 20) = 20, which leaves a height of 50.
                deltaVertical = Math.Min(-e.VerticalChange, minDeltaVertical);
                item.Height = item.ActualHeight - deltaVertical;
                break;
              
              case VerticalAlignment.Top:
                double top = Canvas.GetTop(item);
                // The lower bound -minTop stops the top edge at the canvas top. If the highest
                // selected item sits at top 5, a change of -12 is clamped to -5.
                deltaVertical = Math.Min(Math.Max(-minTop, e.VerticalChange), minDeltaVertical);
                Canvas.SetTop(item, top + deltaVertical);
                item.Height = item.ActualHeight - deltaVertical;
                break;
              
              default:
                break;
            }

            switch (HorizontalAlignment)
            {
              case HorizontalAlignment.Left:
                double left = Canvas.GetLeft(item);
                // Uses the same clamping as the top edge, measured against the leftmost selected
                // item and the smallest width reserve.
                deltaHorizontal = Math.Min(Math.Max(-minLeft, e.HorizontalChange), minDeltaHorizontal);
                Canvas.SetLeft(item, left + deltaHorizontal);
                item.Width = item.ActualWidth - deltaHorizontal;
                break;
              
              case HorizontalAlignment.Right:
                deltaHorizontal = Math.Min(-e.HorizontalChange, minDeltaHorizontal);
                item.Width = item.ActualWidth - deltaHorizontal;
                break;
              default:
                break;
            }
          }
        }

        // The event is marked handled only after a resize pass has run.
        e.Handled = true;
      }
    }

    /// <summary>
    /// Calculates the limits for resizing.
    /// </summary>
    private static void CalculateDragLimits(IEnumerable<ISelectable> selectedDesignerItems,
                                            out double minLeft, out double minTop,
                                            out double minDeltaHorizontal, out double minDeltaVertical)
    {
      // Each limit starts at MaxValue so the first item sets it. With an empty selection all four
      // limits stay at MaxValue.
      minLeft = double.MaxValue;
      minTop = double.MaxValue;
      minDeltaVertical = double.MaxValue;
      minDeltaHorizontal = double.MaxValue;

      // drag limits are set by these parameters: canvas top, canvas left, minHeight, minWidth
      // calculate min value for each parameter for each item
      foreach (DesignerItem item in selectedDesignerItems)
      {
        double left = Canvas.GetLeft(item);
        double top = Canvas.GetTop(item);

        // An item with no explicit Canvas.Left or Canvas.Top reports NaN. In that case the limit
        // is set to 0, which blocks any move up or left.
        minLeft = double.IsNaN(left) ? 0 : Math.Min(left, minLeft);
        minTop = double.IsNaN(top) ? 0 : Math.Min(top, minTop);

        minDeltaVertical = Math.Min(minDeltaVertical, item.ActualHeight - item.MinHeight);
        minDeltaHorizontal = Math.Min(minDeltaHorizontal, item.ActualWidth - item.MinWidth);
      }
    }
  }
}
