// Stand-in for the app store's billing (not rebuilt): the store answers every purchase unpaid.
// Only code among the tests supplies a store that answers otherwise.
#nullable disable
using System;

public interface IBillingStore
{
    void Purchase(string productId, Action<string, bool> onResult);
}

public static class Billing
{
    public static IBillingStore Store = new UnpaidStore();

    sealed class UnpaidStore : IBillingStore
    {
        public void Purchase(string productId, Action<string, bool> onResult) => onResult(productId, false);
    }
}
