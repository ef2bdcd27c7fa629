/*
 * A caller's part of the library: a client sends its commands through ClientCommandWrapper to the
 * service stand-in, the service side reads a scanning-mode command back, and a stored host takes
 * in a second scan and the visibility of its gateway.
 */
using System;
using System.Reflection;
using Fendavel.MInfraIS2.Info;
using Fendavel.MInfraIS2.StandIn;
using Fendavel.MSystemHlp;

namespace Fendavel.MInfraIS2.Example
{
	static class Program
	{
		const string Gateway = "00-AA-BB-CC-DD-01";
		const string AdapterId = "{4D36E972-E325-11CE-BFC1-08002BE10318}";

		static void Main (string[] args)
		{
			// DispatchProxy.Create builds an IClientInfo proxy whose calls all go to
			// ClientInfoStandIn.Invoke, which records each call and answers the default of its
			// return type, so no scanning service is needed.
			IClientInfo service = DispatchProxy.Create<IClientInfo, ClientInfoStandIn> ();
			var client = new ClientCommandWrapper (service, Guid.NewGuid ());
			client.RasRefresh ("Office VPN");
			client.WLanRefresh (Guid.NewGuid ());
			client.AdapterActionMode (AdapterId, ActionMode.BlockWLanScan | ActionMode.BlockRouterScan);
			client.UPnPRefresh ();
			client.ScanningMode (new ServiceScanModeParams { ScanMode = ScanningModus.OnDemand, OnDemandRepeatCount = 3 }, true);
			Console.WriteLine ("Commands the service received:");
			// The cast holds because the proxy DispatchProxy.Create returns is itself a
			// ClientInfoStandIn, and Calls lists the commands in the order they were sent.
			foreach (var call in ((ClientInfoStandIn) service).Calls)
				Console.WriteLine ("  " + call.Operation + " (" + string.Join (", ", call.Args) + ")");

			// Without arguments both defaults are used; with a single argument, param2 keeps its
			// default "True".
			string param1 = args.Length > 0 ? args[0] : "OnDemand,3";
			string param2 = args.Length > 1 ? args[1] : "True";
			if (ClientCommandWrapper.TryParse_ScanningMode (param1, param2, out ServiceScanModeParams mode, out bool triggerNow))
				Console.WriteLine ("Scanning mode: " + mode.ScanMode + ", count " + mode.OnDemandRepeatCount + ", trigger now " + triggerNow);
			else
				Console.WriteLine ("Scanning mode refused: \"" + param1 + "\", \"" + param2 + "\"");

			CMIOB_IPMac host = Scan ("192.0.2.5");
			// Merge folds the second scan into host and returns the number of values that changed,
			// counting one for each value that differs.
			int changes = host.Merge (Scan ("192.0.2.7"));
			host.ChangeLastVisibleState2Detected (DateTime.Now, Gateway, true);
			host.ChangeLastVisibleState2NotDetect (DateTime.Now, Gateway, false);
			Console.WriteLine ("Merged host, " + changes + " changes: " + host);
			Console.WriteLine ("Gateways: " + host.Network_RefList);
		}

		static CMIOB_IPMac Scan (string ip)
		{
			// Both scans carry the same MAC address, so they stand for one host seen at two IP
			// addresses.
			var scan = new CMIOB_IPMac (new MACAddress ("00-11-22-33-44-55"), MACAddress.Null) { IPAddress = ip, Visibility = Visibility.Detected };
			scan.Adapter_RefList.Add (AdapterId, DateTime.Now, Visibility.Detected, Gateway, true,
				"00-AA-BB-CC-DD-02", "192.0.2.2", "255.255.255.0");
			scan.NBShareList.SharesEx = new[] { new NBShare ("Public") { IsSeen = true, LastSeenDateTime = DateTime.Now } };
			scan.NBShareList.Shares = new[] { "Public" };
			return scan;
		}
	}
}
