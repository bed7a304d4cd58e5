/*
 * Event data carrying the caller's fingerprint string and a private byte copy of the new data.
 */
using System;

namespace MD5
{
    public class MD5ChangedEventArgs : EventArgs
    {
        //======================================================================
        // Private/Readonly Variables
        //======================================================================
        public readonly byte[] NewData;
        public readonly string FingerPrint;

        public MD5ChangedEventArgs(byte[] data, string HashedValue)
        {
            // Copied element by element, so later changes to the caller's array do not show in
            // NewData.
            byte[] holder = new byte[data.Length];
            for (int i = 0; i < data.Length; i++) holder[i] = data[i];
            NewData = holder;

            FingerPrint = HashedValue;
        }

        public MD5ChangedEventArgs(string data, string HashedValue)
        {
            byte[] holder = new byte[data.Length];
            // Each char is cast to byte and keeps only its low 8 bits. For example, 'A' (65) stays
            // 65, while 0x0141 becomes 0x41.
            for (int i = 0; i < data.Length; i++) holder[i] = (byte)data[i];
            NewData = holder;
            FingerPrint = HashedValue;
        }
    }
}
