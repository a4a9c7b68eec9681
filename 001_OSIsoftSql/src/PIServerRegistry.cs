/*
 * Implements the same server-list contract twice, once over the AF SDK list of PI Systems and once
 * over the PI SDK server collection. Each method creates a new SDK object on every call, so no
 * state is kept between calls. Get refreshes the list first and copies the names in collection
 * order. GetDefault returns an empty string when there is nothing to return.
 */
using System;
using System.Collections.Generic;

namespace OSIsoft.Sql
{
	public class AFServerRegistry : IServerRegistry
	{
		#region IServerRegistry Members

		public void Add(string serverName)
		{
			OSIsoft.AF.PISystems pISystems = new OSIsoft.AF.PISystems();
			pISystems.Add(serverName);
		}

		public void Remove(string serverName)
		{
			OSIsoft.AF.PISystems pISystems = new OSIsoft.AF.PISystems();
			pISystems.Remove(serverName);
		}

		public string[] Get()
		{
			OSIsoft.AF.PISystems pISystems = new OSIsoft.AF.PISystems();
			pISystems.Refresh();
			string[] afServerNames = new string[pISystems.Count];
			for (int i = 0; i < pISystems.Count; i++)
			{
				afServerNames.SetValue(pISystems[i].Name, i);
			}
			return afServerNames;
		}

		public string GetDefault()
		{
			OSIsoft.AF.PISystems pISystems = new OSIsoft.AF.PISystems();
			if (pISystems.DefaultPISystem == null)
				return "";
			else
				return pISystems.DefaultPISystem.Name;
		}

		#endregion
	}

	public class PIServerRegistry : IServerRegistry
	{
		#region IServerRegistry Members

		public void Add(string serverName)
		{
			PISDK.PISDKClass sdk = new PISDK.PISDKClass();
			// Registers the server under its own name, with a connection string that puts the name
			// into the path and uses a fixed user id and port.
			sdk.Servers.Add(serverName, string.Format("UID=piadmin;path={0};port=5450", serverName), "PI3", true);
		}

		public void Remove(string serverName)
		{
			try
			{
				PISDK.PISDKClass sdk = new PISDK.PISDKClass();
				sdk.Servers.Remove(serverName);
			}
			catch (System.Exception exc)
			{
				// Failures are shown to the user in an error box and not thrown, so Remove returns
				// normally either way.
				System.Windows.Forms.MessageBox.Show(exc.Message, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
			}
		}

		public string[] Get()
		{
			PISDK.PISDKClass sdk = new PISDK.PISDKClass();
			sdk.Refresh(sdk.Servers);
			string[] piServerNames = new string[sdk.Servers.Count];
			int i = 0;
			foreach (PISDK.Server piServer in sdk.Servers)
			{
				piServerNames.SetValue(piServer.Name, i);
				i++;
			}
			return piServerNames;
		}

		public string GetDefault()
		{
			PISDK.PISDKClass sdk = new PISDK.PISDKClass();
			if (sdk.Servers.Count == 0)
				return "";
			return sdk.Servers.DefaultServer.Name;
		}

		#endregion
	}
}
