// Stand-in for the PlayPhone SDK (namespace PlayPhone: Plugin and Billing), the game's store. Answers come
// on a later frame through the SDK's events. The product list is the data file
// "<AppContext.BaseDirectory>/Data/PlayPhoneProducts.json" (an array of {"item_id", "name",
// "localized_price", "quantity"}), empty if absent. A purchase answers unpaid (OnCancel) unless a test sets
// Billing.TestAnswerPaid.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using StubServices;

namespace PlayPhone
{
    public static class Plugin
    {
        public static event Action OnInit;
        public static event Action<string> OnInitError;
        public static event Action<string> OnInAppProducts;

        public static bool IsInitialized { get; private set; }

        /// <summary>Session tracking balance (IncrementTracking minus DecrementTracking).</summary>
        public static int Tracking { get; private set; }

        public static void IncrementTracking()
        {
            Tracking++;
        }

        public static void DecrementTracking()
        {
            Tracking--;
        }

        public static void Init()
        {
            LaterFrame.Post(() =>
            {
                string error = null;
                try
                {
                    Billing.LoadProducts();
                }
                catch (Exception e)
                {
                    error = "Product list unreadable: " + e.Message;
                }

                if (error != null)
                {
                    if (OnInitError != null)
                    {
                        OnInitError(error);
                    }
                    return;
                }

                IsInitialized = true;
                if (OnInit != null)
                {
                    OnInit();
                }
            });
        }

        /// <summary>The store's floating icon: nothing to show here.</summary>
        public static void ShowIcon()
        {
        }

        /// <summary>The store's launch screen: nothing to show here.</summary>
        public static void GetLaunchScreen()
        {
        }

        /// <summary>Answers OnInAppProducts with the product list as a JSON array.</summary>
        public static void GetInAppProductsData()
        {
            LaterFrame.Post(() =>
            {
                var list = new List<Dictionary<string, object>>();
                foreach (var product in Billing.Products)
                {
                    list.Add(new Dictionary<string, object>
                    {
                        { "item_id", product.ItemId },
                        { "name", product.Name },
                        { "localized_price", product.LocalizedPrice },
                        { "quantity", product.Quantity }
                    });
                }
                if (OnInAppProducts != null)
                {
                    OnInAppProducts(JsonSerializer.Serialize(list));
                }
            });
        }
    }

    public static class Billing
    {
        public class PurchaseDetails
        {
            public string ItemId;
            public string Name;
            public string OrderId;
            public int Quantity;
        }

        internal class Product
        {
            public string ItemId;
            public string Name;
            public string LocalizedPrice;
            public int Quantity;
        }

        public static event Action<PurchaseDetails> OnSuccess;
        public static event Action<string> OnError;
        public static event Action OnCancel;
        public static event Action<string> OnConsumeSuccess;
        public static event Action<string, string> OnConsumeError;
        public static event Action<PurchaseDetails> OnRestore;

        /// <summary>
        /// TEST-ONLY: when true, a purchase is paid. Defaults to false (every purchase answers unpaid); the game
        /// and the host never set it.
        /// </summary>
        public static bool TestAnswerPaid { get; set; }

        internal static readonly List<Product> Products = new List<Product>();

        // Paid purchases not consumed yet, by order id.
        private static readonly Dictionary<string, PurchaseDetails> unconsumed = new Dictionary<string, PurchaseDetails>();

        internal static void LoadProducts()
        {
            Products.Clear();
            string path = Path.Combine(AppContext.BaseDirectory, "Data", "PlayPhoneProducts.json");
            if (!File.Exists(path))
            {
                return;
            }
            using (var doc = JsonDocument.Parse(File.ReadAllText(path)))
            {
                foreach (var item in doc.RootElement.EnumerateArray())
                {
                    JsonElement value;
                    Products.Add(new Product
                    {
                        ItemId = item.GetProperty("item_id").GetString(),
                        Name = item.TryGetProperty("name", out value) ? value.GetString() : null,
                        LocalizedPrice = item.TryGetProperty("localized_price", out value) ? value.GetString() : null,
                        Quantity = item.TryGetProperty("quantity", out value) ? value.GetInt32() : 0
                    });
                }
            }
        }

        public static void Purchase(string itemId)
        {
            LaterFrame.Post(() =>
            {
                if (!Plugin.IsInitialized)
                {
                    RaiseError("Billing is not initialized.");
                    return;
                }
                var product = Products.Find(p => p.ItemId == itemId);
                if (product == null)
                {
                    RaiseError("Unknown item " + itemId);
                    return;
                }
                if (!TestAnswerPaid)
                {
                    if (OnCancel != null)
                    {
                        OnCancel();
                    }
                    return;
                }

                var details = new PurchaseDetails
                {
                    ItemId = product.ItemId,
                    Name = product.Name,
                    OrderId = Guid.NewGuid().ToString("N"),
                    Quantity = product.Quantity
                };
                unconsumed[details.OrderId] = details;
                if (OnSuccess != null)
                {
                    OnSuccess(details);
                }
            });
        }

        public static void Consume(string orderId)
        {
            LaterFrame.Post(() =>
            {
                if (orderId == null || !unconsumed.Remove(orderId))
                {
                    if (OnConsumeError != null)
                    {
                        OnConsumeError(orderId, "Unknown or already consumed order.");
                    }
                    return;
                }
                if (OnConsumeSuccess != null)
                {
                    OnConsumeSuccess(orderId);
                }
            });
        }

        /// <summary>Reports each paid purchase not consumed yet.</summary>
        public static void RestorePurchases()
        {
            LaterFrame.Post(() =>
            {
                foreach (var details in new List<PurchaseDetails>(unconsumed.Values))
                {
                    if (OnRestore != null)
                    {
                        OnRestore(details);
                    }
                }
            });
        }

        private static void RaiseError(string error)
        {
            if (OnError != null)
            {
                OnError(error);
            }
        }
    }
}
