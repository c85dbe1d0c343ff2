using System;
using System.Xml;

namespace MelvaTec.Utilities {
	/// <summary>
	/// Converts a TimeSpan to and from an xs:duration, e.g. PT4H.
	/// </summary>
	public class XmlDurationConverter {
		public string ConvertTo(TimeSpan value) {
			return XmlConvert.ToString(value);
		}

		public object ConvertFrom(string value) {
			return XmlConvert.ToTimeSpan(value);
		}
	}
}
