/*
 * Names the nine card kinds with explicit values 0 to 8, stored in a single byte.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameDemo
{
    enum CardType : byte
    {
        ForestCard = 0,
        ManufacturingCard = 1,
        PowerStationCard = 2,
        BuyLandCard = 3,
        SupportCard = 4,
        ResourceTransferCard = 5,
        MoneyCard = 6,
        CarbonCard = 7,
        PowerCard = 8,
    }
}
