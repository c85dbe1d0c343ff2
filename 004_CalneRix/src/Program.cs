using System;
using System.Runtime.Remoting.Channels;
using System.Threading;
using MelvaTec;
using NorveRa;

namespace CalneRix
{
	/// <summary>
	/// CalneRix.exe. With no arguments it runs the recording service in the console until it gets
	/// SIGINT or SIGTERM (Ctrl+C). As "card &lt;DevicePath&gt; True|False &lt;TuningInfo&gt;" it is the card
	/// helper that the service starts for each card reservation.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			if (args.Length == 4 && args[0] == "card")
				return RunCard(args[1], bool.Parse(args[2]), TuningInfo.Parse(args[3]));
			return RunService();
		}

		private static int RunService()
		{
			Log.EchoConsole = true;
			Manager manager = Manager.CreateServer();
			if (manager == null)
			{
				Log.WriteLine("The service is already running");
				return 1;
			}
			Log.WriteLine("Service started");
			WaitForStop();
			Log.WriteLine("Stopping service");
			manager.StopAllRecordings();
			manager.Dispose();
			return 0;
		}

		/// <summary>
		/// Windows stops the service through its service control manager, which is not here; in the
		/// console the service stops on a signal.
		/// </summary>
		private static void WaitForStop()
		{
			if (Environment.OSVersion.Platform == PlatformID.Unix)
				WaitForSignal();
			else
			{
				ManualResetEvent stop = new ManualResetEvent(false);
				Console.CancelKeyPress += delegate(object sender, ConsoleCancelEventArgs e) { e.Cancel = true; stop.Set(); };
				stop.WaitOne();
			}
		}

		private static void WaitForSignal()
		{
			Mono.Unix.UnixSignal.WaitAny(new Mono.Unix.UnixSignal[] {
				new Mono.Unix.UnixSignal(Mono.Unix.Native.Signum.SIGINT),
				new Mono.Unix.UnixSignal(Mono.Unix.Native.Signum.SIGTERM) });
		}

		/// <summary>
		/// Hosts one card reservation for the service until the reservation is disposed. The card is
		/// taken from the service's own list, so it is always found; a helper that cannot reach the
		/// service exits at once with an error.
		/// </summary>
		private static int RunCard(string devicePath, bool lockCard, TuningInfo tuningInfo)
		{
			Log.SetBasePath("CalneRixCard");
			try
			{
				CardManager cardManager = Manager.GetManager().CardManager;
				// Under Mono the quoted argument arrives with each "\\" of the path read as "\".
				TVCard card = cardManager.Cards.Find(delegate(TVCard c) { return c.DevicePath == devicePath || c.DevicePath.Replace("\\\\", "\\") == devicePath; });
				CardReservation reservation = new CardReservation(cardManager, card, tuningInfo, lockCard);
				cardManager.Register(reservation, card, tuningInfo);
				reservation.WaitForDisposal();
				// The channel that reaches the service listens on a thread that would keep the helper alive.
				foreach (IChannel channel in ChannelServices.RegisteredChannels)
					if (channel is IChannelReceiver)
						((IChannelReceiver)channel).StopListening(null);
				return 0;
			}
			catch (Exception e)
			{
				Log.WriteError(e, "Card helper for {0} failed", tuningInfo);
				return 1;
			}
		}
	}
}
