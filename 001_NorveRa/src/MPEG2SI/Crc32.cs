namespace NorveRa.MPEG2SI
{
    /// <summary>
    /// The CRC-32 of PSI/SI sections (ISO/IEC 13818-1 Annex A): polynomial 0x04C11DB7, initial value
    /// 0xFFFFFFFF, no reflection and no final XOR. Run over a whole section including its CRC_32
    /// field, it gives 0 for an intact section.
    /// </summary>
    public static class Crc32
    {
        private static readonly uint[] table = CreateTable();

        private static uint[] CreateTable()
        {
            uint[] result = new uint[256];
            for (uint i = 0; i < 256; i++)
            {
                uint crc = i << 24;
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 0x80000000) != 0 ? (crc << 1) ^ 0x04C11DB7 : crc << 1;
                }
                result[i] = crc;
            }
            return result;
        }

        public static uint Compute(byte[] data, int offset, int length)
        {
            uint crc = 0xFFFFFFFF;
            for (int i = offset; i < offset + length; i++)
            {
                crc = (crc << 8) ^ table[(crc >> 24) ^ data[i]];
            }
            return crc;
        }
    }
}
