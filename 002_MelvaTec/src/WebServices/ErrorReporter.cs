using System.Web.Services.Protocols;

namespace MelvaTec.WebServices {
	/// <summary>
	/// The client of the maker's error report service.
	/// </summary>
	public class ErrorReporter : SoapHttpClientProtocol {
		public ErrorReporter() {
		}
	}
}
