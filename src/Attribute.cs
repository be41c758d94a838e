/*
 * Holds three integer stats and packs them into a fixed 12-byte block. GetBytes writes economy,
 * ecology and energy in that order, SetBytes reads them back from an offset, and Length gives the
 * block size that Card uses to place its own fields after this one.
 */
using System;
using System.Text;

namespace GameDemo
{
     /// <summary>
     /// 属性类
     /// </summary>
    class Attribute
    {
        int economy;
        int ecology;
        int energy;

        public int Economy
        {
            get { return economy; }
            set { economy = value; }
        }
        public int Ecology
        {
            get { return ecology; }
            set { ecology = value; }
        }
        public int Energy
        {
            get { return energy; }
            set { energy = value; }
        }

        /// <summary>
        /// Each int goes through BitConverter, so byte order follows the machine. The buffer size
        /// comes from Length, which must stay equal to the three 4-byte writes.
        /// </summary>
        public byte[] GetBytes()
        {
            byte[] buffer = new byte[Length()];
            int index = 0;

            Byte[] nextbytes = BitConverter.GetBytes(economy);
            Array.Copy(nextbytes, 0, buffer, index, nextbytes.Length);
            index += nextbytes.Length;

            nextbytes = BitConverter.GetBytes(ecology);
            Array.Copy(nextbytes, 0, buffer, index, nextbytes.Length);
            index += nextbytes.Length;

            nextbytes = BitConverter.GetBytes(energy);
            Array.Copy(nextbytes, 0, buffer, index, nextbytes.Length);
            index += nextbytes.Length;

            return buffer;
        }

        /// <summary>
        /// Reads 12 bytes from startIndex, e.g. startIndex 0 reads offsets 0, 4 and 8; the caller
        /// must then advance by Length().
        /// </summary>
        public void SetBytes(byte[] bytes, int startIndex)
        {
            economy = BitConverter.ToInt32(bytes, startIndex);
            startIndex += 4;
            ecology = BitConverter.ToInt32(bytes, startIndex);
            startIndex += 4;
            energy = BitConverter.ToInt32(bytes, startIndex);
        }

        public static int Length()
        {
            return 12;
        }
    }
}
