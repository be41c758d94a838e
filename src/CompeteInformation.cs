namespace GameDemo
{
    /// <summary>
    /// One entry per land, both arrays sized by landNum; bestBuyers starts with all entries null.
    /// </summary>
    class CompeteInformation
    {
        public int[] supportMoneyCards;
        public BuyersInformation[] bestBuyers;
        public CompeteInformation(int landNum)
        {
            supportMoneyCards = new int[landNum];
            bestBuyers = new BuyersInformation[landNum];
        }
    }
}
