/*
 * Computes completion percentages from the loaded save data. It counts store purchases across
 * seven store types and owned awards across eighteen, combining both into an overall percentage.
 * Refresh must be called to fill the fields, and it does nothing while no save data exists, so the
 * fields keep their previous or zero values.
 */
namespace ObmeDor.CMA
{
    public class ProgressManager
    {
        public int overallProgress;
        public int overallItems;
        public int overallMax;

        public int[] storeProgress;
        public int[] storePurchases;
        public int[] storeMax;

        public int awardProgress;
        public int awardOwned;
        public int awardMax;

        public ProgressManager()
        {
            // The seven here must match the store type count looped over in Refresh, since the
            // per-type arrays are sized from it.
            int numTypes = 7;

            storeProgress = new int[numTypes];
            storePurchases = new int[numTypes];
            storeMax = new int[numTypes];
        }

        public void Refresh()
        {
            // Don't generate if there is no save data!!
            if (GameData.saveGameContainer.saveGameData == null)
            {
                // Returning early leaves every percentage and count as it was before the call.
                return;
            }

            overallItems = 0;
            overallMax = 0;

            int numTypes = 7;

            // Go through global inventory for each store type
            for (int type = 0; type < numTypes; ++type)
            {
                storePurchases[type] = 0;
                int max = GameData.saveGameContainer.saveGameData.globalInventory.inventory[type].max;
                // The length of the quantity array is the number of item slots in this store type,
                // and each slot can hold up to max.
                int array = GameData.saveGameContainer.saveGameData.globalInventory.inventory[type].quantity.GetLength(0);
                int numFree = GameData.storeItemManager.category[type].numFree;

                for (int i = 0; i < array; ++i)
                {
                    storePurchases[type] += GameData.saveGameContainer.saveGameData.globalInventory.inventory[type].quantity[i];
                }

                storeMax[type] = max * array;

                // Free items are removed from both the purchase total and the maximum, so items
                // granted at no cost do not count as progress.
                storePurchases[type] -= numFree;
                storeMax[type] -= numFree;

                // The percentage truncates toward zero: with 15 purchases out of a maximum of 40,
                // 1500 / 40 gives 37.
                storeProgress[type] = (int)((float)(storePurchases[type] * 100) / storeMax[type]);

                overallMax += storeMax[type];
                overallItems += storePurchases[type];
            }

            GameAwardList ga = GameData.saveGameContainer.saveGameData.gameAwardList;

            int numAwards = 18;

            awardMax = 0;
            awardOwned = 0;

            for (int i = 0; i < numAwards; ++i)
            {
                if (ga.awards[i].bAwarded)
                {
                    ++awardOwned;
                }

                // awardMax is incremented for every award in the loop, so it always ends at 18.
                ++awardMax;
            }

            awardProgress = (int)((float)(awardOwned * 100) / awardMax);

            overallItems += awardOwned;
            overallMax += awardMax;

            // Store and award counts are pooled before dividing: 50 items plus 6 awards out of 200
            // plus 18 gives 5600 / 218, which is 25.
            overallProgress = (int)((float)(overallItems * 100) / overallMax);
        }
    }
}
