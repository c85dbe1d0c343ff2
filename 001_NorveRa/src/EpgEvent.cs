using System;

namespace NorveRa
{
    /// <summary>
    /// One programme of the broadcast guide, from an EIT event with its short event descriptor.
    /// </summary>
    [Serializable]
    public class EpgEvent
    {
        private Service service;
        private DateTime start;
        private TimeSpan length;
        private string title;
        private string text;

        public EpgEvent(Service service, DateTime start, TimeSpan length, string title, string text)
        {
            this.service = service;
            this.start = start;
            this.length = length;
            this.title = title;
            this.text = text;
        }

        public Service Service
        {
            get { return service; }
        }

        /// <summary>
        /// The start in local time (the EIT gives it in UTC).
        /// </summary>
        public DateTime Start
        {
            get { return start; }
        }

        public TimeSpan Length
        {
            get { return length; }
        }

        public string Title
        {
            get { return title; }
        }

        public string Text
        {
            get { return text; }
        }

        public override string ToString()
        {
            return string.Format("{0} {1:g} ({2}) {3}", service, start, length, title);
        }
    }
}
