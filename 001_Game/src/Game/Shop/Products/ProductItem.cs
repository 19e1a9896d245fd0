namespace Game.Shop.Products
{
    /// <summary>
    /// Lists two product item kinds: soft currency and hard currency.
    /// </summary>
    public enum ProductItem
    {
        SoftCurrency,
        HardCurrency
    }
}
