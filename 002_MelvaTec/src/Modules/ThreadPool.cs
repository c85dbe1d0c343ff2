using Amib.Threading;

namespace MelvaTec.Modules
{
    /// <summary>
    /// The background pool of the modules: the ModuleManager's pool
    /// </summary>
    public static class ThreadPool
    {
        public static SmartThreadPool SmartThreadPool
        {
            get { return ModuleManager.Current.Pool; }
        }

        /// <summary>
        /// True while work waits or runs
        /// </summary>
        public static bool IsAnyThreadWorking
        {
            get { return !SmartThreadPool.IsIdle; }
        }
    }
}
