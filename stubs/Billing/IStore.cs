// Stands in for the framework's store interface over the platform billing SDK, as the game calls it.
using System;

namespace BrataRen.Framework.Services.StoreSystem
{
    public interface IStore
    {
        bool didFetchProducts { get; }
        void FetchProducts(Action<bool> onComplete);
        Product? GetProductWithID(string id);
        void PurchaseProductWithID(string id, Func<Product, bool> onSuccess, Action<StoreError> onFailure);
        void RestorePurchases(Action<bool, Product[]> onComplete);
    }
}
