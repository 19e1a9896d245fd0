/*
 * Checks that managers and assets come from the resources folder. A host holding
 * ManagersInstantiatorFromResources instantiates the managers under its path as children once it
 * is active. MobileAssetsManager loads text and prefabs by path and answers null for paths with
 * nothing behind them.
 */
using Garvotor.Sound;
using Garvotor.Utils;
using Garvotor.Utils.Assets;
using UnityEngine;
using UnityStandIn;
using Xunit;

namespace Game.Tests
{
    public class AssetsTests : EngineTest
    {
        [Fact]
        public void ManagersInstantiatorCreatesEachManagerFromResourcesOnce()
        {
            new GameObject("Clock");
            var host = new GameObject("Managers");
            // The host stays inactive while the component is added, so ResourcesPath is set before
            // the component's activation callbacks run; activating the host then starts the
            // instantiation.
            host.SetActive(false);
            host.AddComponent<ManagersInstantiatorFromResources>().ResourcesPath = "Managers";
            host.SetActive(true);
            Engine.Step();

            Assert.Equal(1, host.transform.childCount);
            var sound = host.transform.Find("SoundHolder");
            Assert.NotNull(sound);
            Assert.NotNull(sound.GetComponent<SoundChannel>());
            Assert.True(sound.GetComponent<SoundChannel>().Available);
        }

        [Fact]
        public void MobileAssetsManagerLoadsByPathWithItsExtensionAndAnswersNullWhenMissing()
        {
            var assets = new MobileAssetsManager();

            Assert.Contains("profile=local", assets.Load<TextAsset>("Data/local.properties.txt").text);
            Assert.Null(assets.Load<TextAsset>("Data/nothing.txt"));
            Assert.Null(assets.LoadPrefab("Managers/Nothing"));
            Assert.Equal("Clock", assets.LoadPrefab("Managers/Clock").name);
        }
    }
}
