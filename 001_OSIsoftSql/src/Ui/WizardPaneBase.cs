using System;
using System.Windows;
using System.Windows.Controls;

namespace OSIsoft.Sql.Ui
{
  /// <summary>
  /// Base class for the panes of a wizard.
  /// </summary>
  public class WizardPaneBase : UserControl, IWizardPane
  {
    #region Initialization methods

    /// <summary>
    /// Constructor.
    /// </summary>
    public WizardPaneBase()
    {
    }
    #endregion

    #region Public properties

    /// <inheritdoc />
    public bool IsValid
    {
      get
      {
        return isValid;
      }
      set
      {
        if (isValid != value)
        {
          isValid = value;
          RaiseIsValidChangedEvent();
        }
      }
    }

    /// <inheritdoc />
    public bool IsExecuted
    {
      get
      {
        return isExecuted;
      }
      set
      {
        if (isExecuted != value)
        {
          isExecuted = value;
          RaiseIsExecutedChangedEvent();
        }
      }
    }

    #endregion

    #region Public methods

    /// <inheritdoc />
    public virtual String GetCaption()
    {
      return "";
    }

    /// <inheritdoc />
    public virtual bool Prepare()
    {
      IsValid = true;
      return false;
    }

    /// <inheritdoc />
    public virtual bool Execute()
    {
      return false;
    }

    #endregion

    #region IsValidChanged EventHandler
    /// <summary>
    /// Routed event for IsValidChanged event
    /// </summary>
    public static readonly RoutedEvent IsValidChangedEvent = 
      EventManager.RegisterRoutedEvent("IsValidChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), 
        typeof(WizardPaneBase));

    /// <inheritdoc />
    public event RoutedEventHandler IsValidChanged
    {
      add { AddHandler(IsValidChangedEvent, value); }
      remove { RemoveHandler(IsValidChangedEvent, value); }
    }

    /// <summary>
    /// Raise the IsValidChanged event
    /// </summary>
    private void RaiseIsValidChangedEvent()
    {
      RoutedEventArgs newEventArgs = new RoutedEventArgs(IsValidChangedEvent);
      RaiseEvent(newEventArgs);
    }
    #endregion

    #region IsExecutedChanged EventHandler
    /// <summary>
    /// Routed event for IsExecutedChanged event
    /// </summary>
    public static readonly RoutedEvent
      IsExecutedChangedEvent = EventManager.RegisterRoutedEvent("IsExecutedChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler),
        typeof(WizardPaneBase));

    /// <inheritdoc />
    public event RoutedEventHandler IsExecutedChanged
    {
      add { AddHandler(IsExecutedChangedEvent, value); }
      remove { RemoveHandler(IsExecutedChangedEvent, value); }
    }

    /// <summary>
    /// Raise the IsExecutedChanged event
    /// </summary>
    private void RaiseIsExecutedChangedEvent()
    {
      RoutedEventArgs newEventArgs = new RoutedEventArgs(IsExecutedChangedEvent);
      RaiseEvent(newEventArgs);
    }
    #endregion

    #region Privates

    #region Member variables

    /// <summary>
    /// get/set value for "IsValid"
    /// </summary>
    private bool isValid;
    /// <summary>
    /// get/set value for "IsExecuted"
    /// </summary>
    private bool isExecuted;
    /// <summary>
    /// get/set value for "IsPrepared"
    /// </summary>
    internal bool isPrepared;
    #endregion

    #endregion
  }
}
