using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using MelvaTec;
using MelvaTec.Modules;

namespace datagatherers {
	/// <summary>
	/// The list of data gatherers in use, kept as XML: one element per gatherer whose "type"
	/// attribute names the gatherer's type and whose child is the gatherer, XML-serialised.
	/// </summary>
	public class ComputerEnd {
		private IDataGatherer[] services = new IDataGatherer[0];

		public ComputerEnd() {
		}

		/// <summary>
		/// Loads the gatherers of the file; none when the file does not exist. Gatherers of types
		/// that are not loaded are skipped.
		/// </summary>
		public ComputerEnd(string xmlPath) {
			if (!File.Exists(xmlPath)) {
				return;
			}
			XmlDocument document = new XmlDocument();
			document.Load(xmlPath);
			List<IDataGatherer> loaded = new List<IDataGatherer>();
			foreach (XmlElement element in document.DocumentElement.SelectNodes("gatherer")) {
				Type type = Program.FindType(element.GetAttribute("type"));
				XmlElement data = element.FirstChild as XmlElement;
				if (type == null || data == null) {
					continue;
				}
				loaded.Add((IDataGatherer)new XmlSerializer(type).Deserialize(new XmlNodeReader(data)));
			}
			services = loaded.ToArray();
		}

		/// <summary>
		/// Writes the gatherers in the format the loading constructor reads.
		/// </summary>
		public void Save(string xmlPath) {
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Indent = true;
			using (XmlWriter writer = XmlWriter.Create(xmlPath, settings)) {
				writer.WriteStartElement("root");
				foreach (IDataGatherer gatherer in services) {
					writer.WriteStartElement("gatherer");
					writer.WriteAttributeString("type", gatherer.GetType().FullName);
					new XmlSerializer(gatherer.GetType()).Serialize(writer, gatherer);
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}
		}

		public IDataGatherer[] Services {
			get { return services; }
			set { services = value; }
		}
	}
}
