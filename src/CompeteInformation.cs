namespace GameDemo
{
    /// <summary>
    /// One entry per land, both arrays sized by landNum; each bestBuyers entry starts with no
    /// buyer and no money cards.
    /// </summary>
    class CompeteInformation
    {
        public int[] supportMoneyCards;
        public BuyersInformation[] bestBuyers;
        public CompeteInformation(int landNum)
        {
            supportMoneyCards = new int[landNum];
            bestBuyers = new BuyersInformation[landNum];
            for (int i = 0; i < landNum; i++)
                bestBuyers[i] = new BuyersInformation();
        }
    }
}
