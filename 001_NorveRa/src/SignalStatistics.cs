using System;

namespace NorveRa
{
    /// <summary>
    /// What the tuner reports about the signal it is tuned to.
    /// </summary>
    [Serializable]
    public class SignalStatistics
    {
        private int strength;
        private int quality;
        private bool isGood;

        public SignalStatistics(int strength, int quality, bool isGood)
        {
            this.strength = strength;
            this.quality = quality;
            this.isGood = isGood;
        }

        /// <summary>
        /// Signal strength as the tuner gives it.
        /// </summary>
        public int Strength
        {
            get { return strength; }
        }

        /// <summary>
        /// Signal quality in percent.
        /// </summary>
        public int Quality
        {
            get { return quality; }
        }

        /// <summary>
        /// True when a signal is present and the demodulator is locked to it.
        /// </summary>
        public bool IsGood
        {
            get { return isGood; }
        }
    }
}
