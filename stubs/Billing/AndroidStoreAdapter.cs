// Stands in for the Google Play billing adapter. The product list (the ids the game names, with prices) is
// fetched at once. A purchase or a restore is answered half a second later (unscaled time), as the store's
// dialog would: every purchase ends in StoreError.STORE_ERROR and grants nothing, unless a test has set
// testPurchasesSucceed; a restore succeeds and finds nothing.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BrataRen.Framework.Services.StoreSystem
{
    public class AndroidStoreAdapter : IStore
    {
        public static bool testPurchasesSucceed;

        private const float AnswerDelay = 0.5f;

        private static readonly Product[] catalogue =
        {
            new Product { id = "farmest_removeads", localPrice = "$2.99" },
            new Product { id = "farmest_starterpack", localPrice = "$1.99" },
            new Product { id = "farmest_boosterpack", localPrice = "$3.99" },
            new Product { id = "farmest_permanentseedboost", localPrice = "$4.99" },
            new Product { id = "farmest_permanentharvestboost", localPrice = "$4.99" },
            new Product { id = "farmest_permanentharvestboost_tier2", localPrice = "$9.99" }
        };

        private Product[] products;

        public bool didFetchProducts
        {
            get { return products != null; }
        }

        public void Init()
        {
            products = catalogue;
        }

        public void FetchProducts(Action<bool> onComplete)
        {
            products = catalogue;
            onComplete(true);
        }

        public Product? GetProductWithID(string id)
        {
            if (products != null)
            {
                foreach (Product product in products)
                {
                    if (product.id == id)
                    {
                        return product;
                    }
                }
            }
            return null;
        }

        public void PurchaseProductWithID(string id, Func<Product, bool> onSuccess, Action<StoreError> onFailure)
        {
            StoreAnswers.Later(AnswerDelay, () =>
            {
                if (testPurchasesSucceed)
                {
                    onSuccess(GetProductWithID(id).Value);
                }
                else
                {
                    onFailure(StoreError.STORE_ERROR);
                }
            });
        }

        public void RestorePurchases(Action<bool, Product[]> onComplete)
        {
            StoreAnswers.Later(AnswerDelay, () => onComplete(true, new Product[0]));
        }
    }

    // The hidden object on which the store's answers arrive.
    internal class StoreAnswers : MonoBehaviour
    {
        private class Answer
        {
            public float time;
            public Action call;
        }

        private static StoreAnswers instance;
        private readonly List<Answer> pending = new List<Answer>();

        public static void Later(float seconds, Action call)
        {
            if (instance == null)
            {
                GameObject go = new GameObject("AndroidStoreAdapter");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<StoreAnswers>();
            }
            instance.pending.Add(new Answer { time = Time.unscaledTime + seconds, call = call });
        }

        private void Update()
        {
            foreach (Answer answer in pending.ToArray())
            {
                if (answer.time <= Time.unscaledTime)
                {
                    pending.Remove(answer);
                    answer.call();
                }
            }
        }
    }
}
