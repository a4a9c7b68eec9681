/*
 * Lets a toolbox entry be dragged onto the designer. Pressing a mouse button records the start
 * point. The next mouse move with the left button down saves the entry's content as XAML text and
 * starts a copy drag that carries that text and a preferred size.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.ComponentModel;

namespace OSIsoft.Sql.Ui.Detail
{
  public class ToolboxItem : ContentControl
  {
    static ToolboxItem()
    {
      // Points the default style key at ToolboxItem so that a theme style defined for it is
      // applied.
      DefaultStyleKeyProperty.OverrideMetadata(typeof(ToolboxItem), new FrameworkPropertyMetadata(typeof(ToolboxItem)));
    }

    private Point? dragStartPoint = null;

    // Override the OnPreviewMouseDown method to set drag starting point.
    protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
    {
      base.OnPreviewMouseDown(e);
      dragStartPoint = new Point?(e.GetPosition(this));
    }

    // Override the OnMouseMove method to countinue or cancel drag operation
    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);

      // Cancel the drag if the left button is not pressed
      if (e.LeftButton != MouseButtonState.Pressed)
      {
        // Releasing the left button clears the start point, so a later move without a fresh press
        // does not start a drag.
        dragStartPoint = null;
      }

      // Drag if a drag starting point was set
      if (dragStartPoint.HasValue)
      {
        string xamlString = XamlWriter.Save(Content);

        DragObject dragObject = new DragObject();
        dragObject.Xaml = xamlString;

        WrapPanel wp = VisualTreeHelper.GetParent(this) as WrapPanel;
        if (wp != null)
        {
          double resizeFactor = 1.3;
          // The drop size is 1.3 times the WrapPanel's item size, so 50 by 50 becomes 65 by 65.
          // Outside a WrapPanel, DesiredSize stays null.
          dragObject.DesiredSize = new Size(wp.ItemWidth * resizeFactor, wp.ItemHeight * resizeFactor);
        }

        // DoDragDrop blocks until the drop finishes.
        DragDrop.DoDragDrop(this, dragObject, DragDropEffects.Copy);
        e.Handled = true;
      }
    }
  }

  public class DragObject
  {
    public string Xaml { get; set; }
    public Size? DesiredSize { get; set; }
  }
}
