using System.ComponentModel;
using System.Configuration;
using System.Threading;
using System.Web.Services;
using System.Web.Services.Protocols;
using RegionSettingsUtil;

namespace MelvaTec.WebServices {
	/// <summary>
	/// The client of the maker's error report service.
	/// </summary>
	[WebServiceBinding(Name="ErrorReporterSoap", Namespace="http://tvguide.example/MelvaTec/")]
	public class ErrorReporter : SoapHttpClientProtocol {
		private SendOrPostCallback getRegionsOperationCompleted;
		private SendOrPostCallback getRegionOperationCompleted;

		/// <summary>
		/// A client of the service at the WebServiceUrl setting; without the setting (a host other than
		/// MelvaTec.exe) the caller sets Url.
		/// </summary>
		public ErrorReporter() {
			string url = ConfigurationManager.AppSettings["WebServiceUrl"];
			if (url != null)
				Url = url;
		}

		public event GetRegionsCompletedEventHandler GetRegionsCompleted;

		public event GetRegionCompletedEventHandler GetRegionCompleted;

		[SoapDocumentMethod("http://tvguide.example/MelvaTec/GetRegions", RequestNamespace="http://tvguide.example/MelvaTec/", ResponseNamespace="http://tvguide.example/MelvaTec/")]
		public Region[] GetRegions() {
			return (Region[])Invoke("GetRegions", new object[0])[0];
		}

		public void GetRegionsAsync() {
			if (getRegionsOperationCompleted == null)
				getRegionsOperationCompleted = delegate(object arg) {
					InvokeCompletedEventArgs e = (InvokeCompletedEventArgs)arg;
					if (GetRegionsCompleted != null)
						GetRegionsCompleted(this, new GetRegionsCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
				};
			InvokeAsync("GetRegions", new object[0], getRegionsOperationCompleted, null);
		}

		[SoapDocumentMethod("http://tvguide.example/MelvaTec/GetRegion", RequestNamespace="http://tvguide.example/MelvaTec/", ResponseNamespace="http://tvguide.example/MelvaTec/")]
		public RegionSettings GetRegion(string country, string region) {
			return (RegionSettings)Invoke("GetRegion", new object[] { country, region })[0];
		}

		public void GetRegionAsync(string country, string region) {
			if (getRegionOperationCompleted == null)
				getRegionOperationCompleted = delegate(object arg) {
					InvokeCompletedEventArgs e = (InvokeCompletedEventArgs)arg;
					if (GetRegionCompleted != null)
						GetRegionCompleted(this, new GetRegionCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
				};
			InvokeAsync("GetRegion", new object[] { country, region }, getRegionOperationCompleted, null);
		}

		/// <summary>
		/// Starts an error report with its errors and the user's words; returns the report's id
		/// </summary>
		[SoapDocumentMethod("http://tvguide.example/MelvaTec/BeginAddErrorLog", RequestNamespace="http://tvguide.example/MelvaTec/", ResponseNamespace="http://tvguide.example/MelvaTec/")]
		public string BeginAddErrorLog(ErrorItem[] errors, string userId, string email, string comments) {
			return (string)Invoke("BeginAddErrorLog", new object[] { errors, userId, email, comments })[0];
		}

		/// <summary>
		/// Ends the report with its zipped logs and dumps; true when the service took it
		/// </summary>
		[SoapDocumentMethod("http://tvguide.example/MelvaTec/FinishSendErrorLogs", RequestNamespace="http://tvguide.example/MelvaTec/", ResponseNamespace="http://tvguide.example/MelvaTec/")]
		public bool FinishSendErrorLogs(string reportId, byte[] attachment) {
			return (bool)Invoke("FinishSendErrorLogs", new object[] { reportId, attachment })[0];
		}
	}
}
