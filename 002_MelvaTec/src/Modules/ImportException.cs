using System;

namespace MelvaTec.Modules
{
    /// <summary>
    /// A guide data file that cannot be imported
    /// </summary>
    public class ImportException : Exception
    {
        public ImportException(string message) : base(message)
        { }
    }
}
