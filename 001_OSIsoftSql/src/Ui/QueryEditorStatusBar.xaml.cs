/*
 * Shows a query editor's connection state, server and data source, elapsed query time and row
 * count in a status bar. Connection changes arrive through
 * QueryEditorBase_ConnectionStatusChanged, which stores the server names and then runs
 * SetConnectionStatus on the UI thread. SetConnectionStatus swaps between an animated and a static
 * icon and sets the status and server text. Entering csExecution clears the counters and starts a
 * one-second clock whose ticks update ElapsedTime, until SetElapsedTime stops the clock and shows
 * the exact duration. Row counts go through RowCount, whose setter rewrites its own text block.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Threading;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;
using System.Windows.Media.Imaging;

namespace OSIsoft.Sql.Ui
{
    public partial class QueryEditorStatusBar : System.Windows.Controls.UserControl
    {
        private String serverName = "";
        private String dataSourceName = "";

        /// <summary>
        /// These delegate types let SetConnectionStatus and SetRowCount be passed to
        /// Dispatcher.Invoke.
        /// </summary>
        private delegate void DelegateSetConnectionStatus(ConnectionStatus connectionStatus);
        internal delegate void DelegateSetRowCount(int rowCount);
        /// <summary>
        /// Delegate form of SetRowCount, created in the constructor.
        /// </summary>
        internal DelegateSetRowCount delegateSetRowCount;

        DelegateSetConnectionStatus delegateSetConnectionStatus;
        private int rowCount;
        private AnimatedImage aiConnectionStatus;
        /// <summary>
        /// Started only in the csExecution branch of SetConnectionStatus and stopped by
        /// SetElapsedTime.
        /// </summary>
        private System.Windows.Forms.Timer Clock;
        TimeSpan elapsedTime;
        /// <summary>
        /// Whole seconds counted by Timer_Tick; the live display is rebuilt from this count, so its
        /// milliseconds are always zero.
        /// </summary>
        int elapsedSeconds;

        System.Resources.ResourceManager resourceManager;

        internal int RowCount
        {
            get
            {
                return rowCount;
            }
            set
            {
                // The text is rewritten only when the value changes; for example 1 gives "1 row",
                // while 0 or 5 give "0 rows" or "5 rows".
                if (value != rowCount)
                {
                    rowCount = value;
                    tbRowCount.Text = String.Format("{0} row{1}", value, (rowCount == 1 ? "" : "s"));
                }
            }
        }

        internal TimeSpan ElapsedTime
        {
            get
            {
                return elapsedTime;
            }
            set
            {
                if (value != elapsedTime)
                {
                    elapsedTime = value;
                    // Hours come from TotalHours, so durations past a day keep counting; for
                    // example 25 h 3 min 4.5 s shows "25:03:04.500".
                    tbElapsedTime.Text = String.Format("{0:00}:{1:00}:{2:00}.{3:000}", (int)value.TotalHours, value.Minutes, value.Seconds, value.Milliseconds);
                }
            }
        }

        internal String ServerName
        {
            get
            {
                return serverName;
            }
            set
            {
                serverName = value;
            }
        }

        internal String DataSourceName
        {
            get
            {
                return dataSourceName;
            }
            set
            {
                dataSourceName = value;
            }
        }  

        public QueryEditorStatusBar()
        {
            InitializeComponent();

            // Relies on the XAML order: the AnimatedImage is the grid's first child and the static
            // Image its second.
            aiConnectionStatus = ((sbiConnectionStatus.Content as Grid).Children[0] as AnimatedImage);
            // Status texts and the animated bitmap are looked up by name in this resource set.
            resourceManager = new System.Resources.ResourceManager("OSIsoft.Sql.Properties.Resources", GetType().Assembly);

            Clock = new System.Windows.Forms.Timer();
            Clock.Interval = 1000;
            Clock.Tick += new EventHandler(Timer_Tick);

            // The control starts in the disconnected state, showing "(no server)".
            SetConnectionStatus(ConnectionStatus.csDisconnected);

            delegateSetRowCount = new DelegateSetRowCount(SetRowCount);
            delegateSetConnectionStatus = new DelegateSetConnectionStatus((ConnectionStatus connectionStatus) => { SetConnectionStatus(connectionStatus); });            
        }

        internal void SetRowCount(int rowCount)
        {
            RowCount = rowCount;
        }

        internal void SetElapsedTime(TimeSpan elapsedTime)
        {
            try
            {
                // Stopping the clock first keeps a later tick from overwriting the exact time with
                // the rounded second count; any exception here is ignored.
                Clock.Stop();
                ElapsedTime = elapsedTime;
            }
            catch
            {
            }
        }

      
        internal void SetConnectionStatus(ConnectionStatus connectionStatus)
        {
            try
            {
                // The status text is the resource string named after the enum member, such as
                // "csConnecting".
                tbConnectionStatus.Text = resourceManager.GetString(connectionStatus.ToString());

                switch (connectionStatus)
                {
                    case ConnectionStatus.csExecution:
                    case ConnectionStatus.csConnecting:
                    case ConnectionStatus.csLoadingData:
                    case ConnectionStatus.csRestoring:
                        {
                            // The animated bitmap is loaded on the first busy state and reused
                            // afterwards.
                            if (aiConnectionStatus.AnimatedBitmap == null)
                            {
                                aiConnectionStatus.AnimatedBitmap = (Bitmap)resourceManager.GetObject("giallo");
                            }

                            aiConnectionStatus.Visibility = Visibility.Visible;
                            staticImage.Visibility = Visibility.Collapsed;
                            if (!aiConnectionStatus.IsAnimating)
                            {
                                aiConnectionStatus.StartAnimate();
                            }
                        }
                        break;
                    default:
                        {
                            staticImage.Visibility = Visibility.Visible;
                            aiConnectionStatus.Visibility = Visibility.Collapsed;
                            if (aiConnectionStatus.IsAnimating)
                            {
                                aiConnectionStatus.StopAnimate();
                            }

                            BitmapImage bitmapImage = new BitmapImage();
                            bitmapImage.BeginInit();
                            // The icon file name is the enum name without its two-letter prefix,
                            // so csDisconnected loads Disconnected.png.
                            bitmapImage.UriSource = new Uri(string.Format("pack://application:,,,/OSIsoft.Sql.SqlUiControls;component/Resources/{0}.png", connectionStatus.ToString().Remove(0, 2)));
                            bitmapImage.EndInit();
                            staticImage.Source = bitmapImage;

                        }
                        break;
                }

                // Disconnected, connecting, restoring and failed states show "(no server)".
                // Execution leaves the server text as it is. Any other state shows "server (data
                // source)" from the values stored by the event handler.
                switch (connectionStatus)
                {
                    case ConnectionStatus.csDisconnected:
                        tbServerInfo.Text = "(no server)";
                        break;
                    case ConnectionStatus.csConnecting:
                        tbServerInfo.Text = "(no server)";
                        break;
                    case ConnectionStatus.csRestoring:
                        tbServerInfo.Text = "(no server)";
                        break;
                    case ConnectionStatus.csConnectingFailed:
                        tbServerInfo.Text = "(no server)";
                        break;
                    case ConnectionStatus.csExecution:
                        // Resetting before starting makes every execution count from zero.
                        ResetSettings();
                        Clock.Start();
                        break;
                    default:
                        tbServerInfo.Text = serverName + " (" + dataSourceName + ")";
                        break;
                }
            }
            catch (Exception e)
            {
                // Any failure is shown in a message box instead of propagating to the caller.
                System.Windows.MessageBox.Show(e.Message);
            }
        }

        private void Timer_Tick(Object sender, EventArgs eArgs)
        {
            if (sender == Clock)
            {
                elapsedSeconds++;
                // Splits the count into hours, minutes and seconds; for example 3725 s gives 1 h,
                // 2 min, 5 s, shown as "01:02:05.000".
                ElapsedTime = new TimeSpan(elapsedSeconds/(60*60), (elapsedSeconds/60)%60, elapsedSeconds%(60));
            }
        }

        internal void ResetSettings()
        {
            // Clears both the displayed values and the tick counter that the next tick builds on.
            RowCount = 0;
            ElapsedTime = TimeSpan.Zero;
            elapsedSeconds = 0;
        }

        internal void QueryEditorBase_ConnectionStatusChanged(object sender, ConnectionStatusChangedEventArgs e)
        {
            // The names are stored before dispatch so the default branch of SetConnectionStatus
            // shows the new server. Dispatcher.Invoke runs the update on the control's thread and
            // blocks the caller until it finishes.
            ServerName = e.ServerName;
            DataSourceName = e.RelationalDataSourceName;

            Dispatcher.Invoke(delegateSetConnectionStatus, e.ConnectionStatus);
        }
    }
}
