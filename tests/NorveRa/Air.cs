using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using NorveRa;

namespace Tests.NorveRa {
	/// <summary>
	/// What the stand-in tuner file says is on the air, and running graphs tuned to it, for the
	/// tests to compare against.
	/// </summary>
	public static class Air {
		public static XmlDocument Read() {
			string path = Environment.GetEnvironmentVariable("DIRECTSHOW_TUNER_FILE");
			if (string.IsNullOrEmpty(path))
				path = Path.Combine(Path.GetDirectoryName(typeof(DirectShowLib.DsDevice).Assembly.Location), "tuners.xml");
			XmlDocument document = new XmlDocument();
			document.Load(path);
			return document;
		}

		/// <summary>
		/// The multiplex with a service that carries AC-3, else the first one.
		/// </summary>
		public static XmlElement Multiplex() {
			XmlElement withAc3 = (XmlElement)Read().SelectSingleNode("/tuners/multiplex[service/@ac3Pid != '']");
			return withAc3 ?? (XmlElement)Read().SelectSingleNode("/tuners/multiplex");
		}

		public static TuningInfo Tuning(XmlElement multiplex) {
			return new TuningInfo(Number(multiplex, "frequency"), Number(multiplex, "bandwidth"));
		}

		public static int Number(XmlElement element, string name) {
			string value = element.GetAttribute(name);
			return value.Length == 0 ? -1 : int.Parse(value, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// A graph on the first card, tuned and running, with a NormelorSink attached as the card
		/// helper does.
		/// </summary>
		public static TVGraph RunGraph(TuningInfo tuning, global::NorveRa.TVLibrary.NormelorSinkAttachment sink) {
			TVGraph graph = TVCard.DetectCards()[0].CreateGraph();
			if (sink != null)
				graph.Attach(sink);
			graph.SubmitTuneRequest(tuning);
			if (!graph.RunGraph())
				throw new InvalidOperationException("The graph does not run");
			return graph;
		}
	}
}
