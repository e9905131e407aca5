/*
 * A daily challenge's window, completion flag and orders. The remaining time is endDate minus
 * local now, which is negative once past.
 */
using System;
using System.Collections.Generic;

namespace BrataRen.Farmest
{
    public class DailyChallenge
    {
        public DateTime startDate;
        public DateTime endDate;
        public bool isCompleted;
        public List<DailyChallengeOrder> orders;

        public TimeSpan GetRemainingTime()
        {
            return endDate - DateTime.Now;
        }
    }
}
