/*
 * Reads the current soft and hard currency from WalletFacade and writes them into the sc and hc
 * task parameters, the same keys CheckCurrencySubTask reads, then finishes after one yield.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Game.Facades;

namespace Game.Tasks.CheckState {
    public class GetCurrencyStateSubTask : AbstractSubTask {
        public GetCurrencyStateSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }
        public override bool AtOnce()
        {
            return true;
        }
        WalletFacade WalletFacade {
            get {
                return AbstractFacade<WalletFacade>.Instance;
            }
        }
        public override IEnumerator Update() {
            TrySetParameterValue("sc", WalletFacade.GetSoftCurrency());
            TrySetParameterValue("hc", WalletFacade.GetHardCurrency());
            yield return null;
        }
    }
}
