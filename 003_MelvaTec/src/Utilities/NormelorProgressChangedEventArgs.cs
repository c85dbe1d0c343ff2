using System;

namespace MelvaTec.Utilities
{
    /// <summary>
    /// The progress of a long task: how far it is and what it is doing. Serializable, so a task
    /// in the service can report to the front end.
    /// </summary>
    [Serializable]
    public class NormelorProgressChangedEventArgs : EventArgs
    {
        private readonly int progressPercentage;
        private readonly string message;

        public NormelorProgressChangedEventArgs(int progressPercentage, string message)
        {
            this.progressPercentage = progressPercentage;
            this.message = message;
        }

        /// <summary>
        /// How far the task is, from 0 to 100
        /// </summary>
        public int ProgressPercentage
        {
            get { return progressPercentage; }
        }

        /// <summary>
        /// What the task is doing
        /// </summary>
        public string Message
        {
            get { return message; }
        }
    }
}
