using System;
using System.ComponentModel;

namespace MelvaTec.WebServices
{
    /// <summary>
    /// The answer of an asynchronous GetRegion call
    /// </summary>
    public class GetRegionCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] results;

        internal GetRegionCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public RegionSettingsUtil.RegionSettings Result
        {
            get
            {
                // Throws if the call failed or was cancelled, instead of returning a result.
                RaiseExceptionIfNecessary();
                // results[0] holds the call's return value.
                return (RegionSettingsUtil.RegionSettings)results[0];
            }
        }
    }
}
