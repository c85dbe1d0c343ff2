using System;
using System.Globalization;

namespace NorveRa
{
    /// <summary>
    /// Where a multiplex is received: the centre frequency in kHz and the channel bandwidth in MHz.
    /// Two instances with the same values are equal, so copies from other processes find the same
    /// dictionary entries.
    /// </summary>
    [Serializable]
    public class TuningInfo
    {
        private int frequency;
        private int bandwidth;

        public TuningInfo(int frequency, int bandwidth)
        {
            this.frequency = frequency;
            this.bandwidth = bandwidth;
        }

        /// <summary>
        /// Centre frequency in kHz.
        /// </summary>
        public int Frequency
        {
            get { return frequency; }
        }

        /// <summary>
        /// Channel bandwidth in MHz.
        /// </summary>
        public int Bandwidth
        {
            get { return bandwidth; }
        }

        /// <summary>
        /// One token without spaces or quotes, such as "506000:8", for the card helper's command
        /// line. Parse reads it back.
        /// </summary>
        public string SerialiseToString()
        {
            return frequency.ToString(CultureInfo.InvariantCulture) + ":" + bandwidth.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reads what SerialiseToString wrote; throws FormatException for anything else.
        /// </summary>
        public static TuningInfo Parse(string text)
        {
            string[] parts = text == null ? new string[0] : text.Split(':');
            if (parts.Length != 2) throw new FormatException("Not a serialised tuning: " + text);
            return new TuningInfo(int.Parse(parts[0], CultureInfo.InvariantCulture), int.Parse(parts[1], CultureInfo.InvariantCulture));
        }

        public override bool Equals(object obj)
        {
            TuningInfo other = obj as TuningInfo;
            return other != null && other.frequency == frequency && other.bandwidth == bandwidth;
        }

        public override int GetHashCode()
        {
            return frequency * 31 + bandwidth;
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0:0.000} MHz ({1} MHz bandwidth)", frequency / 1000.0, bandwidth);
        }
    }
}
