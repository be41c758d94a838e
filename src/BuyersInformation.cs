/*
 * Pairs a buyer ID with a money-card count. Both constructors start the count at zero.
 */
namespace GameDemo
{
    class BuyersInformation
    {
        public int BuyerID;
        public int moneyCardNum;
        public BuyersInformation()
        {
            this.BuyerID = 0;
            this.moneyCardNum = 0;
        }

        public BuyersInformation(int buyerId)
        {
            this.BuyerID = buyerId;
            this.moneyCardNum = 0;
        }
    }
}
