/// <summary>
/// Provides data for the MD5Changing event.
/// </summary>
using System;

namespace MD5
{
    /// <summary>
    /// Event data holding a private byte copy of the incoming data, with no fingerprint.
    /// </summary>
    public class MD5ChangingEventArgs : EventArgs
    {
        //======================================================================
        // Private/Readonly Variables
        //======================================================================
        public readonly byte[] NewData;


        public MD5ChangingEventArgs(byte[] data)
        {
            // Keeping its own copy means later changes to the caller's array leave NewData as it
            // was.
            byte[] holder = new byte[data.Length];
            for (int i = 0; i < data.Length; i++) holder[i] = data[i];
            NewData = holder;
        }

        public MD5ChangingEventArgs(string data)
        {
            // Chars are narrowed to byte, so only the low 8 bits of each survive. For example,
            // 0x0141 becomes 0x41.
            byte[] holder = new byte[data.Length];
            for (int i = 0; i < data.Length; i++) holder[i] = (byte)data[i];
            NewData = holder;
        }
    }
}
