// Stands in for the billing SDK's purchase errors (the ones UiUtils.GetStoreErrorMessage tells apart).
namespace BrataRen.Framework.Services.StoreSystem
{
    public enum StoreError
    {
        ALREADY_OWNED,
        PRODUCTS_NOT_FETCHED,
        PRODUCT_NOT_AVAILABLE,
        PURCHASE_CANCELLED,
        STORE_ERROR
    }
}
