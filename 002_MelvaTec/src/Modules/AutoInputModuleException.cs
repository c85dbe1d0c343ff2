using System;

namespace MelvaTec.Modules
{
    /// <summary>
    /// Marks the end of a round of gathering guide data, for ModuleManager.CheckException
    /// </summary>
    public class AutoInputModuleException : Exception
    {
        public AutoInputModuleException() : base("Gathering guide data has ended")
        { }
    }
}
