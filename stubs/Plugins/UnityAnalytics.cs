// Stand-in for the Unity Analytics plug-in (UnityEngine.Analytics): Transaction sends nothing.
namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void Transaction(string productId, decimal amount, string currency,
                                       string receiptPurchaseData, string signature)
        {
        }
    }
}
