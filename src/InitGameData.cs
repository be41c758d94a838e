/*
 * Builds the starting data the server sends: each player's initial card list and a district
 * number.
 */
using System;

namespace GameDemo
{
    class InitGameData
    {
        public static byte[] GetCard(int id)
        {
            byte[] buffer = new byte[18]; //9*2

            int i = 0;
            foreach (CardType type in Enum.GetValues(typeof(CardType)))
            {
                buffer[i] = (byte)type;
                // i / 2 is the type's position, so the first three types get 4 cards, the next
                // three get 2 and the rest get 4.
                if (i / 2 < 3)
                    buffer[i + 1] = 4;
                else if (i / 2 < 6)
                    buffer[i + 1] = 2;
                else
                    buffer[i + 1] = 4;

                i += 2;
            }

            return buffer;
        }
        public static int GetDistrict(int id)
        {
            // Ids 1, 2 and 3 give 11, 5 and 3.
            return 12 / id - 1;
        }
    }
}
