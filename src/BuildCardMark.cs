/*
 * Packs a board position, a land ID and a chosen build Card into one fixed-size byte array and
 * reads them back. GetBytes writes X, then Y, then LandID, then the card's bytes, and SetBytes
 * reads them in that same order.
 */
using System;
using Microsoft.Xna.Framework;

namespace GameDemo
{
    class BuildCardMark
    {
        public Card buildCardChoosen;
        public Vector2 position;
        public int LandID;


        /// <summary>
        /// The card starts as null, so a card must be assigned before GetBytes or SetBytes is
        /// called, because both use buildCardChoosen.
        /// </summary>
        public BuildCardMark()
        {
            buildCardChoosen = null;
            LandID = 0;
        }

        public byte[] GetBytes()
        {
            byte[] bytes = new byte[Length()];
            int startIndex = 0;
            byte[] tempBytes = BitConverter.GetBytes(position.X);
            Array.Copy(tempBytes, 0, bytes, startIndex, tempBytes.Length);
            startIndex += tempBytes.Length;

            tempBytes = BitConverter.GetBytes(position.Y);
            Array.Copy(tempBytes, 0, bytes, startIndex, tempBytes.Length);
            startIndex += tempBytes.Length;

            tempBytes = BitConverter.GetBytes(LandID);
            Array.Copy(tempBytes, 0, bytes, startIndex, tempBytes.Length);
            startIndex += tempBytes.Length;

            tempBytes = buildCardChoosen.GetBytes();
            Array.Copy(tempBytes, 0, bytes, startIndex, tempBytes.Length);
            startIndex += tempBytes.Length;

            return bytes;
        }

        public void SetBytes(byte[] bytes, int startIndex)
        {
            // Each float takes 4 bytes, so the offset moves by 4 after X, Y and LandID before the
            // card is read.
            position.X = BitConverter.ToSingle(bytes, startIndex);
            startIndex += 4;

            position.Y = BitConverter.ToSingle(bytes, startIndex);
            startIndex += 4;

            LandID = BitConverter.ToInt32(bytes, startIndex);
            startIndex += 4;

            buildCardChoosen.SetBytes(bytes, startIndex);
        }

        public static int Length()
        {
            // The size is 4 + 4 + 4 = 12 bytes plus the card's size.
            return 2 * sizeof(float) + sizeof(int) +
                Card.Length();
        }
    }
}
