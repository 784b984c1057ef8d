// Stand-in for Unity IAP (UnityEngine.Purchasing): the game imports the namespace but buys through PlayPhone,
// so only its product kind exists here.
namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }
}
