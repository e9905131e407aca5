/*
 * Holds one quest's id, timing, item requirements, customer and gold and XP rewards.
 */
using System;
using System.Collections.Generic;

public class QuestData
{
    public int id;
    public DateTime completionTime;
    public TimeSpan recycleDuration;
    public Dictionary<string, int> requirements;
    public Dictionary<string, string> customer;
    public int rewardGold;
    public ulong rewardXp;
}
