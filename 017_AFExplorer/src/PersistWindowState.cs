/*
 * Remembers a form's normal-state bounds and window state, and writes them to a subkey of
 * HKEY_CURRENT_USER when the form closes. It restores them when the form loads. Setting Parent
 * hooks the form's Load, Move, Resize and Closing events, so RegistryPath must be set before the
 * form loads or closes. LoadStateEvent and SaveStateEvent pass the open registry key to
 * subscribers, so they can read or write their own values next to the position.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Microsoft.Win32;
using OSIsoft.AF.UI;

namespace AFExplorer
{
	internal class PersistWindowState : Component
	{
        public delegate void WindowStateDelegate( object sender, RegistryKey key );

        public event WindowStateDelegate LoadStateEvent;
        public event WindowStateDelegate SaveStateEvent;

	    public PersistWindowState()
	    {
	    }

	    public Form Parent
		{
			get { return m_parent; }
			set
			{
				m_parent = value;
				m_parent.Closing += OnClosing;
				m_parent.Resize += OnResize;
				m_parent.Move += OnMove;
				m_parent.Load += OnLoad;
				m_normalWidth = m_parent.Width;
				m_normalHeight = m_parent.Height;
			}
		}
		public string RegistryPath { get { return m_regPath; } set { m_regPath = value; } }
		public bool AllowSaveMinimized { set { m_allowSaveMinimized = value; } }
		public bool DisablePositionAndState
		{
			get { return m_disablePositionAndState; }
			set { m_disablePositionAndState = value; }
		}
		/// <summary>
		/// Bounds are recorded only while the form is Normal, so maximizing or minimizing never
		/// overwrites the size to restore.
		/// </summary>
		private void OnResize( object sender, EventArgs e )
		{
			if ( m_parent.WindowState == FormWindowState.Normal )
			{
				m_normalWidth = m_parent.Width;
				m_normalHeight = m_parent.Height;
			}
		}

		/// <summary>
		/// Besides the normal-state location, this also records the window state. It is the only
		/// place m_windowState changes.
		/// </summary>
		private void OnMove( object sender, EventArgs e )
		{
			if ( m_parent.WindowState == FormWindowState.Normal )
			{
				m_normalLeft = m_parent.Left;
				m_normalTop = m_parent.Top;
			}
			m_windowState = m_parent.WindowState;
		}
		/// <summary>
		/// Writes Position as "left,top,width,height" in invariant culture, for example
		/// "100,50,800,600", and writes WindowState as an int. Every exception is swallowed, so a
		/// registry failure never stops the form from closing.
		/// </summary>
		internal void ForceSaveState()
		{
			try
			{
				using ( RegistryKey key = Registry.CurrentUser.CreateSubKey( m_regPath ) )
				{
				key.SetValue( "Position", String.Format( CultureInfo.InvariantCulture, "{0},{1},{2},{3}", m_normalLeft,
																																										m_normalTop,
																																										m_normalWidth,
																																										m_normalHeight ) );
				// Unless AllowSaveMinimized is set, a minimized form is saved as Normal so that it
				// does not reopen minimized.
				if ( ((m_allowSaveMinimized==false) && (m_windowState == FormWindowState.Minimized )))
				{
					m_windowState = FormWindowState.Normal;
				}
				key.SetValue( "WindowState", (int)m_windowState );
                if (SaveStateEvent != null)
                {
                    // Subscribers write into the same key before the using block closes it.
                    SaveStateEvent( this, key );
                }
				}
			}
			catch ( Exception )
			{
				// squelch exceptions
			}
		}

		private void OnClosing(object sender, CancelEventArgs e)
		{
		    ForceSaveState();
		}


		/// <summary>
		/// Applies the dialog font and autoscaling first, then reads the key. If the key does not
		/// exist, nothing is restored and LoadStateEvent is not raised.
		/// </summary>
		private void OnLoad( object sender, EventArgs e )
		{
			if (m_parent != null)
			{
                if (!DesignMode)
                {
                    m_parent.Font = DrawingHelper.GetDialogFont(m_parent.Font);
                }
                m_parent.PerformAutoScale();
			}

			using ( RegistryKey key = Registry.CurrentUser.OpenSubKey( m_regPath ) )
			if ( key != null )
			{
				// A missing Position value defaults to the form's current bounds, so restoring
				// that default changes nothing. The string is split back into four integers, in
				// the order left, top, width, height.
				string[] savedPosition = key.GetValue( "Position", String.Format( CultureInfo.InvariantCulture, "{0},{1},{2},{3}", m_parent.Left,
																																													m_parent.Top,
																																													m_parent.Width,
																																													m_parent.Height ) ).ToString().Split( new[] { ',' } );
				Int32 left = Convert.ToInt32( savedPosition[0], CultureInfo.InvariantCulture );
				Int32 top = Convert.ToInt32( savedPosition[1], CultureInfo.InvariantCulture );
				Int32 width = Convert.ToInt32( savedPosition[2], CultureInfo.InvariantCulture );
				Int32 height = Convert.ToInt32( savedPosition[3], CultureInfo.InvariantCulture );
				FormWindowState windowState = (FormWindowState)key.GetValue( "WindowState", m_parent.WindowState );
				
				// Size is restored even for dialogs. Location and window state are restored only
				// when DisablePositionAndState is false.
				m_parent.Size = new Size(width,height);

				// These don't matter if a window is set to open via ShowDialog()
				if ( DisablePositionAndState == false)
				{
					m_parent.Location = new Point( left, top );
					DrawingHelper.EnsureCaptionVisible(m_parent);

					m_parent.WindowState = windowState;
				}
                if (LoadStateEvent != null)
                {
                    LoadStateEvent(this, key);
                }
            }
		}


		private Form m_parent;
		private string m_regPath;
		private int m_normalLeft;
		private int m_normalTop;
		private int m_normalWidth;
		private int m_normalHeight;
		private FormWindowState m_windowState;
		private bool m_allowSaveMinimized;
		private bool m_disablePositionAndState;
	}
}
