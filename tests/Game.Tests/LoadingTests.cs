/*
 * Tests that a loading-task container runs tasks in dependency order and that feature flags come
 * from a list fetched from a local test server. Each test sets the server's reply, adds tasks to a
 * container whose completion callback sets a flag, calls Execute and pumps until that flag is set.
 * The two helper tasks share the `order` list, so its contents show which task finished first.
 * Dispose restores the platform URL, clears the loaded feature list and stops the server, so no
 * test sees another's state.
 */
using System.Collections;
using System.Collections.Generic;
using Game.Loading;
using Game.Facades;
using Game.Loading.Tasks;
using Game.Settings;
using Game.Utils;
using Game.Utils.Http;
using Xunit;

namespace Game.Tests
{
    public class LoadingTests : EngineTest
    {
        readonly TestServer server = new TestServer();
        /// <summary>
        /// Both helper tasks append to this one list: "features" when the list is loaded, then
        /// "after:" plus the powerUps flag.
        /// </summary>
        readonly List<string> order = new List<string>();
        /// <summary>
        /// Read when the test class is constructed, so Dispose can put back whatever URL a test
        /// set.
        /// </summary>
        readonly string previousPlatformUrl = GameSettings.PlatformUrl;

        public override void Dispose()
        {
            // The property is written through reflection, as the server-error test also does, so
            // it is restored the same way.
            typeof(GameSettings).GetProperty("PlatformUrl").SetValue(null, previousPlatformUrl);
            // Clears the feature list loaded by a test, so later tests don't read its flags.
            GameInstances.availableFeatures = null;
            server.Dispose();
            base.Dispose();
        }

        class FeaturesTask : LoadingTask
        {
            readonly string url;
            readonly List<string> order;

            public FeaturesTask(string url, List<string> order) : base(2f)
            {
                this.url = url;
                this.order = order;
            }

            /// <summary>
            /// Sends a GET, waits for the response, then parses its body into the global feature
            /// list; "features" is recorded only after that list is set.
            /// </summary>
            protected override IEnumerator Update()
            {
                using (var request = HttpRequestFactory.Get(url))
                {
                    yield return request.Send();
                    GameInstances.availableFeatures = new FeatureJsonMapper().MakeAvaibleFeatures(request.GetResponse().Text);
                }
                order.Add("features");
            }
        }

        class RecordTask : LoadingTask
        {
            readonly List<string> order;

            public RecordTask(List<string> order)
            {
                this.order = order;
            }

            protected override IEnumerator Update()
            {
                // Reads the powerUps flag at run time, so "after:True" shows this task ran after
                // the list it depends on was loaded.
                order.Add("after:" + FeatureService.Instance.IsPowerUpsEnabled());
                yield break;
            }
        }

        [Fact]
        public void ContainerRunsATaskAfterTheOneItDependsOnAndFeatureFlagsComeFromTheLoadedList()
        {
            // powerUps is active, rushMode is inactive and camera_ar is not in the list at all.
            server.Answer = r => new TestServer.Reply
            {
                Body = "{\"features\":[{\"name\":\"powerUps\",\"description\":\"\",\"active\":true}," +
                       "{\"name\":\"rushMode\",\"description\":\"\",\"active\":false}]}"
            };
            var completed = false;
            var container = new LoadingTaskContainer(() => completed = true);
            // Registered before the task it depends on: the dependency is by name, so run order
            // doesn't follow the order of AddTask calls.
            container.AddTask("after", new RecordTask(order)).AddDependencies("features");
            container.AddTask("features", new FeaturesTask(HttpUtils.AppendPath(server.Url, "games/VOX/users/u1/features"), order));

            container.Execute();
            // Progress is still zero right after Execute, while the features task waits on its
            // HTTP response.
            Assert.Equal(0f, container.Progress);
            TestServer.Pump(() => completed);

            Assert.Equal(new[] { "features", "after:True" }, order);
            Assert.Equal(1f, container.Progress);
            Assert.False(FeatureService.Instance.IsRushModeEnabled());
            // A feature missing from the loaded list also reads as disabled.
            Assert.False(FeatureService.Instance.IsFeatureEnable("camera_ar"));
        }

        // The boot's features request answered with a server error (not a connection error) is not sent again, and the boot goes on.
        [Fact]
        public void FeaturesAnsweredWithAServerErrorAreAskedOnceAndTheLoadingGoesOn()
        {
            // Points the platform URL at the test server under "/platform", so the real features
            // task sends its request there.
            typeof(GameSettings).GetProperty("PlatformUrl").SetValue(null, server.Url + "platform");
            // Signing up gives the user id that appears in the request path checked below.
            PlayerFacade.Instance.SignUp("user-1", "token-1", Game.Social.SocialNetwork.PlayGames);
            server.Answer = r => new TestServer.Reply { Status = 500, Body = "{\"error\":\"internal\"}" };
            var completed = false;
            var container = new LoadingTaskContainer(() => completed = true);
            container.AddTask("features", new LoadAvailableFeaturesTask(1f));

            container.Execute();
            TestServer.Pump(() => completed, 5000);

            // Assert.Single shows the 500 reply led to exactly one request, and completion was
            // reached without a retry.
            Assert.Equal("/platform/games/VOX/users/user-1/features", Assert.Single(server.Requests).Path);
        }
    }
}
