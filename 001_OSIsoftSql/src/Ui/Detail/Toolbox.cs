/*
 * An items control whose generated containers are ToolboxItem objects, so every entry can be
 * dragged onto the canvas. Items that are already ToolboxItem serve as their own containers.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Markup;
using System.Windows.Media.Animation;

namespace OSIsoft.Sql.Ui.Detail
{
  public class Toolbox : ItemsControl
  {
    private Size itemSize = new Size(50, 50);

    public Size ItemSize
    {
      get { return itemSize; }
      set { this.itemSize = value; }
    }

    protected override DependencyObject GetContainerForItemOverride()
    {
      return new ToolboxItem();
    }

    protected override bool IsItemItsOwnContainerOverride(object item)
    {
      return item is ToolboxItem;
    }
  }
}
