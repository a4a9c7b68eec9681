/*
 * Wizard pane that builds sample AF data when it is executed. Prepare shows an explanatory text
 * and marks the pane valid. Execute starts CreateEventFrames through an asynchronous delegate call
 * and returns at once. CreateEventFrames runs a Simulation, which writes its progress into
 * tbReport. When that work ends, CreateEventFramesCallback collects any exception with EndInvoke,
 * reports it, and sets IsExecuted on the UI thread.
 */
using System;
using System.Windows;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF;
using OSIsoft.AF.PI;
using OSIsoft.AF.Data;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;
using System.Windows.Forms;
using System.Windows.Threading;

namespace OSIsoft.Sql.Ui
{
  /// <summary>
  /// Interaction logic for GenerateEventFrames.xaml
  /// </summary>
  public partial class GenerateEventFrames : WizardPaneBase
  {
    #region Public properties and fields        
    public string StartTime { get; set; }
    public string EndTime { get; set; }
    #endregion

    #region Initialization methods

    /// <summary>
    /// Constructor.
    /// </summary>
    public GenerateEventFrames(string serverName)
    {
      InitializeComponent();

      this.serverName = serverName;

      // The delegate instances are kept in fields so that Execute can call BeginInvoke on one and
      // the callback can marshal the other to the dispatcher.
      createEventFramesAsynchronously = CreateEventFrames;

      delegateThreadFinished = ThreadFinished;

      // These are PI relative time strings; AFTime in Simulation parses them and rejects any that
      // do not parse.
      StartTime = "y";
      EndTime = "t";     
    }

    #endregion

    #region Misc    
    string serverName;

    private CreateEventFramesAsynchronously createEventFramesAsynchronously;

    private DelegateThreadFinished delegateThreadFinished;

    private Exception exception;

    private string Caption = "Generate Sample Data";

    #endregion

    #region Prepare/Execute methods

    /// <inheritdoc />
    public override string GetCaption()
    {
      return Caption;
    }

    /// <inheritdoc />
    public override bool Prepare()
    {
      tbReport.Text = string.Format
       (
        "By clicking on \"Execute\" below sample Event Frames will be generated. " +
        "All these Event Frames will fit in the previous day (designated as between midnight yesterday and midnight today.) " +
        "They are meant to be used with the sample queries found in the PI SQL Query Compendium.\r\n"
       );

      IsValid = true;

      return true;
    }

    /// <inheritdoc />
    public override bool Execute()
    {
      // The delegate itself is passed as the async state so that the callback can call EndInvoke
      // on it; Execute returns true before any generation has finished.
      createEventFramesAsynchronously.BeginInvoke
      (
        out exception,
        new AsyncCallback(CreateEventFramesCallback),
        createEventFramesAsynchronously);

      return true;
    }

    #endregion

    #region Event frame generation

    int CreateEventFrames(out Exception ex)
    {
      ex = null;

      // The configuration file name and the "y"/"t" range are passed as literals, so the run does
      // not depend on the StartTime and EndTime properties.
      Simulation simulation = new Simulation("EventFrameSamplesConfig_NuGreen.xml", serverName, "y", "t");

      simulation.startSimulation(simulation.fileName, simulation.serverName, simulation.rootStartTime, simulation.rootEndTime, this, out ex);

      return 0;
    }

    private delegate int CreateEventFramesAsynchronously(out Exception exception);
    private delegate void DelegateThreadFinished();
    private delegate void UpdateTheUI();

    internal void CreateEventFramesCallback(IAsyncResult asyncResult)
    {
      CreateEventFramesAsynchronously retriever;
      Exception exception = null;

      retriever = (CreateEventFramesAsynchronously) asyncResult.AsyncState;          
      // EndInvoke hands back the out parameter set inside CreateEventFrames, which is how a
      // failure from the worker reaches this code.
      retriever.EndInvoke(out exception, asyncResult);

      if (exception != null)
      {
        // The callback runs on a worker thread, so any change to tbReport has to be marshalled to
        // the dispatcher.
        this.Dispatcher.Invoke(DispatcherPriority.Background, (UpdateTheUI)delegate()
        {
          tbReport.Text += string.Format("\r\n\r\n{0}\r\n\r\nEvent Frame generation failed.", exception.Message);
          tbReport.ScrollToEnd();
        });        
      }

      // IsExecuted raises a routed event, so it is set on the UI thread, after any failure text
      // has already been appended.
      this.Dispatcher.Invoke(delegateThreadFinished);
    }

    private void ThreadFinished()
    {
      IsExecuted = true;
    }
    #endregion
  }
}
