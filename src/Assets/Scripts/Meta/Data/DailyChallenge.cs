using System;
using System.Collections.Generic;

namespace BrataRen.Farmest
{
    // The challenge of the day (DailyChallengeUtils.CreateDailyChallenge): crops of given levels to hand in before endDate.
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
