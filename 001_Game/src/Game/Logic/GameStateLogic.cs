/*
 * Closes the generic StateLogic base over GameState, giving game state logics one shared abstract
 * base.
 */
using Garvotor.Utils;

namespace Game.Logic {
    public abstract class GameStateLogic : StateLogic<GameState, GameStateLogic> { }
}
