using System;

/// <summary>
/// Charges the points of a played prank.
/// </summary>
public static class PurchaseHelper
{
    /// <summary>
    /// Takes the price off the balance, which may go below zero, and stamps the time of the charge.
    /// </summary>
    public static void PayForPrank(int price)
    {
        StaticRepository.FunPoints -= price;
        StaticRepository.FunpointChargedTime = DateTime.Now;
    }
}
