using System;
using System.ComponentModel;

namespace MelvaTec.WebServices
{
    /// <summary>
    /// The answer of an asynchronous GetRegions call
    /// </summary>
    public class GetRegionsCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] results;

        internal GetRegionsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public Region[] Result
        {
            get
            {
                // Throws if the call failed or was cancelled, instead of returning a result.
                RaiseExceptionIfNecessary();
                return (Region[])results[0];
            }
        }
    }
}
