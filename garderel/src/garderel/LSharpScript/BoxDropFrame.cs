/*
 * Reads the first drop's id as the nested GetItemId enum, where 1 is Coin and 2 is Money, and
 * branches on that value.
 */
using System.Collections.Generic;
using garderel.pps;

namespace garderel.LSharpScript
{
    public partial class BoxDropFrame
    {
        public void DisplayDps(List<ProtoDrop> dps)
        {
            // Only element 0 is read, so an empty list throws. Ids outside the enum still cast and
            // fall to default.
            var getitem = (GetItemId)dps[0].id;
            switch (getitem)
            {
                case GetItemId.Coin:
                    break;
                default:
                {
                }
                    break;
            }
        }
        private enum GetItemId
        {
            Coin = 1,
            Money = 2,
        }

    }
}
