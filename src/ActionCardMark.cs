/*
 * Packs a money-card count, a land ID and a chosen Card into one fixed-size byte array and reads
 * them back. GetBytes writes moneycardNum, then LandID, then the card's own bytes, and SetBytes
 * reads them in that same order, so the two must stay in step.
 */
using System;
using System.Text;

namespace GameDemo
{
    class ActionCardMark
    {
        public int moneycardNum;

        public Card actionCardChoosen;

        public int LandID;

        public byte[] GetBytes()
        {
            byte[] bytes = new byte[Length()];
            int startIndex = 0;
            byte[] tempBytes = BitConverter.GetBytes(moneycardNum);
            Array.Copy(tempBytes, 0, bytes, startIndex, tempBytes.Length);
            startIndex += tempBytes.Length;

            tempBytes = BitConverter.GetBytes(LandID);
            Array.Copy(tempBytes, 0, bytes, startIndex, tempBytes.Length);
            startIndex += tempBytes.Length;

            tempBytes = actionCardChoosen.GetBytes();
            Array.Copy(tempBytes, 0, bytes, startIndex, tempBytes.Length);
            startIndex += tempBytes.Length;

            return bytes;
        }

        public void SetBytes(byte[] bytes, int startIndex)
        {
            moneycardNum = BitConverter.ToInt32(bytes, startIndex);
            startIndex += 4;

            LandID = BitConverter.ToInt32(bytes, startIndex);
            startIndex += 4;

            // This reads into the existing actionCardChoosen, so that field must be non-null
            // before SetBytes is called.
            actionCardChoosen.SetBytes(bytes, startIndex);
        }

        public static int Length()
        {
            // The size is two 4-byte ints plus the card's size, for example 8 + Card.Length().
            return 2 * sizeof(int) + Card.Length();
        }
    }
}
