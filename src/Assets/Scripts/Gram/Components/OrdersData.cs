/*
 * Serializable order-queue state: active orders, the last issued order id, next generation time
 * and a completed count, plus each order's requirements and rewards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class OrdersData
{
    public List<OrderData> activeOrders;
    public int lastGivenOrderId;
    public DateTime nextGenerationTime;
    public int completedOrders;

    public int version = 2;
}

public class OrderData
{
    public int id;
    public Dictionary<string, int> requirements;
    public int customer;
    public int rewardGold;
    public ulong rewardXp;
    public string story;
}
