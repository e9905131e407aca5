// Stands in for the billing SDK's product: its id and its price as the store shows it.
namespace BrataRen.Framework.Services.StoreSystem
{
    public struct Product
    {
        public string id;
        public string localPrice;
    }
}
