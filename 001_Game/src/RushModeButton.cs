/*
 * Button that starts rush mode on the current gameplay constructor, then hides itself so it can't
 * fire again.
 */
using Garvotor.Utils;
using Game.Logic;
using Game.Logic.Gameplay.Constructor;
using UnityEngine;
using UnityEngine.UI;

public class RushModeButton : MonoBehaviour
{
    void Awake()
    {
        GetComponent<Button>().onClick.AddListener(StartRushMode);
    }

    void StartRushMode()
    {
        // The cast throws if the constructor is not a RushGameVoxelConstructor.
        var rushConstructor = (RushGameVoxelConstructor)MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateGamePlay().Constructor;
        rushConstructor.StartRushMode();
        gameObject.SetActive(false);
    }
}
