/*
 * Verifies the wallet's soft and hard currency against optional task parameters and keeps the
 * expected and observed values as text for the error report. CheckState reads the parameters,
 * fills the expected template, queries WalletFacade, and then fills the current template that
 * CurrentState returns.
 */
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Game.Facades;

namespace Game.Tasks.CheckState
{
    public class CheckCurrencySubTask : AbstractWeldazaCheckStateSubTask {
        string currentState = "sc: {0} - hc: {1}";
        string expectedState = "sc: {0} - hc: {1} - minSc: {2} - maxSc: {3}";

        public CheckCurrencySubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }
        public override bool AtOnce()
        {
            return false;
        }

        WalletFacade WalletFacade {
            get {
                return AbstractFacade<WalletFacade>.Instance;
            }
        }
        public override string CheckTaskName { 
            get {
                return "CheckCurrency";
            }   
        }
        protected override bool CheckState()
        {
            var playerFacade = AbstractFacade<PlayerFacade>.Instance;
            // Each parameter defaults to null when absent, and a null or negative value turns its
            // check off, so a task can test any subset of the exact, minimum and maximum amounts.
            var sc = TryGetParameterValue<int?>("sc", null);
            var minSc = TryGetParameterValue<int?>("minSc", null);
            var maxSc = TryGetParameterValue<int?>("maxSc", null);
            var hc = TryGetParameterValue<int?>("hc", null);
            
            expectedState = string.Format(expectedState, sc, hc, minSc, maxSc);
            var sCurrency = WalletFacade.GetSoftCurrency();
            var hCurrency = WalletFacade.GetHardCurrency();

            var success = true;
            if(sc != null) {
                if(sc >= 0 && sc != sCurrency) {
                    success = false;
                }
            }
            // The bounds are inclusive: with minSc 50 and maxSc 100, a balance of 100 passes and
            // 101 fails.
            if(minSc != null) {
                if(minSc >= 0 && sCurrency < minSc) {
                    success = false;
                }
            }
            if(maxSc != null) {
                if(maxSc >= 0 && sCurrency > maxSc) {
                    success = false;
                }
            }
            if(hc != null) {
                if(hc >= 0 && hc != hCurrency) {
                    success = false;
                }
            }
            // Filled after the checks so the report shows the balances that were compared, even
            // when every check was skipped.
            currentState = string.Format(currentState, sCurrency, hCurrency);
            return success;
        }
        protected override string CurrentState()
        {
            return currentState;
        }
        protected override string ExpectedState()
        {
            return expectedState;
        }
    }
}
