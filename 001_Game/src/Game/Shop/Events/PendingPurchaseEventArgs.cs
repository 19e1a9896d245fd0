/*
 * Carries a pending purchase's Transaction to event handlers; the property is set once in the
 * constructor.
 */
using System;
using Game.Shop.Transactions;

namespace Game.Shop.Events
{
    public class PendingPurchaseEventArgs : EventArgs
    {
        public PendingPurchaseEventArgs(Transaction transaction)
        {
            Transaction = transaction;
        }

        public Transaction Transaction { get; private set; }
    }
}
