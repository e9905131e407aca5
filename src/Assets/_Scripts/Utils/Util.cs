/*
 * Small shared helpers: a purchase check that also picks a free grid spot and pops up the reason
 * for a refusal, a LeanTween delayed call, a weighted random pick over string keys, and
 * Unix-second timestamps.
 */
using System;
using System.Collections.Generic;

namespace BrataRen.Farmest
{
    public static class Util
    {
        private static readonly DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static bool CanBuy(int price, IntVector2 size, out IntVector2 gridPosition)
        {
            // A tile is picked even when gold is short, and gridPosition is set either way;
            // (-1,-1) means there is no free spot of this size. Gold is checked first, so a player
            // short of both gold and room sees only the gold message. Nothing is spent here.
            gridPosition = GridUtils.GetRandomEmptyTileWithSize(Entitas.Pools.sharedInstance.game.gridEntity, size);
            string shortOf = PlayerUtils.game.player.softCurrency < price ? "not enough gold!"
                : gridPosition.Equals(IntVector2.one * -1) ? "not enough room!" : null;
            if (shortOf != null)
            {
                UiUtils.ShowCustomPopup("Info", shortOf, string.Empty, null, "okay", () => { Main.GetInstance().menuManager.Pop(); }, 500f, true);
            }
            return shortOf == null;
        }

        // Cancelled with the other tweens by LeanTween.cancelAll.
        public static void DelayedCall(float seconds, Action callback)
        {
            LeanTween.delayedCall(seconds, callback);
        }

        public static string weightedRandom(Dictionary<string, int> weights)
        {
            int total = 0;
            foreach (var pair in weights)
            {
                total += pair.Value;
            }

            // Random.Range with ints excludes total, so roll runs from 0 to total-1. With {a:1,
            // b:3}, roll 0 picks a and rolls 1 to 3 pick b. Zero weights are never picked, and an
            // empty or all-zero map returns null.
            int roll = UnityEngine.Random.Range(0, total);
            foreach (var pair in weights)
            {
                roll -= pair.Value;
                if (roll < 0)
                {
                    return pair.Key;
                }
            }
            return null;
        }

        public static long GetTimestampFromDateTime(DateTime date)
        {
            // Local or unspecified times are converted to UTC first, and fractions of a second are
            // truncated.
            return (long)(date.ToUniversalTime() - epoch).TotalSeconds;
        }

        public static long GetTime()
        {
            return GetTimestampFromDateTime(DateTime.UtcNow);
        }
    }
}
