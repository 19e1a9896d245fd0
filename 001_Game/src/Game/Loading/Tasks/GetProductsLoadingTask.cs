/*
 * Starts the shop product request and yields the async result to the task runner. It then logs
 * either the ids of the returned products or the error code and message; nothing else is stored
 * here.
 */
using System.Collections;
using Game.Facades;
using Game.Shop;
using System.Linq;

using Debug = UnityEngine.Debug;

namespace Game.Loading.Tasks
{
    public class GetProductsLoadingTask : LoadingTask
    {
        public GetProductsLoadingTask(float weight = DefaultWeight) : base(weight)
        {
        }

        protected override IEnumerator Update()
        {
            var getProducts = ShopFacade.Instance.GetProducts();

            yield return getProducts;

            if (getProducts.Success)
            {
                Debug.Log("Products: " + string.Join(", ",
                              getProducts.Data.Select((product) => product.Id).ToArray()));
            }
            else
            {
                Debug.LogError(getProducts.ErrorCode + ": " + getProducts.ErrorMessage);
            }
        }
    }
}
