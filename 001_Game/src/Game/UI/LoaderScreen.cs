/*
 * A loader screen shown in the UIManager's front container. It records when it awoke so callers
 * can check that it has been visible for over a second.
 */
using Garvotor.UI;
using Garvotor.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class LoaderScreen : UIScreen
    {
        public const string SCREEN_NAME = "LoaderScreen";

        public Text text;
        float timeStartShowingScreen;
        
        public override Transform GetContainer()
        {
            return MonoBehaviourSingleton<UIManager>.Instance.frontContainer;
        }

        protected override void OnAwake()
        {
            timeStartShowingScreen = Time.fixedTime;
        }
        
        public bool MinTimeReady
        {
            // Uses fixed time and a strict comparison. If awoken at 10.0, this is true only after
            // 11.0.
            get { return (Time.fixedTime - timeStartShowingScreen) > 1f;}
        }
    }
}
