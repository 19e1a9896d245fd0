/*
 * Builds one compound shop strategy that wraps the Valdelin store strategy followed by the native
 * store strategy.
 */
using System.Collections.Generic;

namespace Game.Shop.Strategies
{
    public class ShopStrategyFactory
    {
        public IShopStrategy CreateStrategy()
        {
            return new CompoundShopStrategy(new List<IShopStrategy>
            {
                new ValdelinShopStrategy(), new NativeShopStrategy()
            });
        }
    }
}
