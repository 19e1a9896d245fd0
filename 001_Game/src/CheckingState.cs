/*
 * Snapshots the player's soft currency, hard currency, XP and inventory item quantity from the
 * wallet, player and inventory facades at construction; the properties keep those values until
 * they are set again.
 */
using Garvotor.Tasks.Parameter;
using Game.Facades;
using UnityEngine;

public class CheckingState {
        
    public int coins { get; set; } 
    public int gems { get; set; } 
    public int xp { get; set; }      
    public int inventoryCount { get; set; }
    public CheckingState() {
        var playerFacade = AbstractFacade<PlayerFacade>.Instance;
        var walletFacade = AbstractFacade<WalletFacade>.Instance;
        var inventoryFacade = AbstractFacade<InventoryFacade>.Instance;

        coins = walletFacade.GetSoftCurrency();
        gems = walletFacade.GetHardCurrency();
        xp = playerFacade.GetUserXp();
        inventoryCount = inventoryFacade.GetInventoryItemsQuantity();
    }
}
