// Stand-in for the game's HTTP server (see README): the answer to each path the game's commands call, from the seed and the users' state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
    public class Game
    {
        const long Day = 24L * 3600 * 1000;
        const string StoreSigningKey = "valdelin-play-store-stand-in";
        static readonly byte[] Png = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8DwHwAFBQIAX8jx0gAAAABJRU5ErkJggg==");
        static readonly Dictionary<string, User> Users = new Dictionary<string, User>();

        readonly JsonObject seed;
        readonly int[] levels;
        readonly Dictionary<string, int> ratings = new Dictionary<string, int>();

        public Game(JsonObject seed)
        {
            this.seed = seed;
            levels = seed["levels"].AsArray().Select(l => (int)l).ToArray();
        }

        public static long Now() => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

        public static User FindUser(string id)
        {
            User user;
            return Users.TryGetValue(id, out user) ? user : null;
        }

        // The users outlive the program in a state file, as a real server's database does.
        static readonly JsonSerializerOptions StateFormat = new JsonSerializerOptions { IncludeFields = true, IgnoreReadOnlyProperties = true };
        static string statePath;

        public void Load(string path)
        {
            statePath = path;
            if (File.Exists(path))
                foreach (var user in JsonSerializer.Deserialize<Dictionary<string, User>>(File.ReadAllText(path), StateFormat)) Users[user.Key] = user.Value;
            foreach (var friend in seed["facebookFriends"].AsArray())
                if (SocialUser(Facebook, (string)friend["socialId"]) == null) AddFacebookFriend(friend);
        }

        public static void Save()
        {
            File.WriteAllText(statePath, JsonSerializer.Serialize(Users, StateFormat));
        }

        static void Api(string method, string path, Func<Request, Reply> handle) => Program.Map(method, Program.ApiPrefix + "/" + path, handle);

        public void MapRoutes()
        {
            Program.Map("GET", Program.PlatformPrefix + "/games/VOX/users/{userId}/features", r => Ok(new JsonObject { ["features"] = seed["features"].DeepClone() }));
            Program.Map("GET", "static/{file}", r => new Reply(Png));

            Api("POST", "signup/guest", r => Credentials(NewUser()));
            Api("POST", "v2_signup/social", SignUpSocial);
            Api("GET", "users/cheats/presets/{presetId}", Preset);
            Api("GET", "gameplay-settings", r => Ok(seed["gameplaySettings"].DeepClone()));
            Api("GET", "edit-rules", r => Ok(seed["editRules"].DeepClone()));
            Api("GET", "blueprints/{id}", r => Ok(SeedBlueprint(r["id"]) ?? AnyPersonal(null, r["id"])?.Blueprint.DeepClone() ?? throw NotFound("blueprint " + r["id"])));
            Api("GET", "blueprints", r => Ok(new JsonArray(Ids(r).Select(SeedBlueprint).Where(b => b != null).ToArray<JsonNode>())));
            Api("POST", "ratings/{modelId}/{valuation}", Rate);

            Api("GET", "users/{userId}/state", r => Ok(r.User.State(ChallengeJson(r.User), seed["sellRewards"].AsObject(), Now())));
            Api("POST", "users/{userId}/profile", CreateProfile);
            Api("POST", "users/{userId}/devices", RegisterDevice);
            Api("PUT", "users/{userId}/preferences/{key}", r => { r.User.Preferences[r["key"]] = r.Body; return Ok(); });
            Api("PUT", "users/{userId}/state/played-free-mode", r => Flag(r, "playedFreeMode"));
            Api("PUT", "users/{userId}/state/model-replaced", r => Flag(r, "modelReplaced"));
            Api("PUT", "users/{userId}/state/model-removed", r => Flag(r, "modelRemoved"));
            Api("PUT", "users/{userId}/state/time-skipped", r => Flag(r, "timeSkipped"));

            Api("POST", "users/{userId}/social/login", SocialLogin);
            Api("POST", "users/{userId}/social/link", LinkSocial);
            Api("GET", "users/{userId}/social/challenges", r => Ok(new JsonObject { ["socialChallenges"] = new JsonArray(r.User.SocialChallenges.Select(c => c.DeepClone()).ToArray()) }));
            Api("POST", "users/{userId}/social/challenges", SendSocialChallenge);
            Api("PUT", "users/{userId}/social/challenges/{id}", CompleteSocialChallenge);

            Api("PUT", "users/{userId}/islands/{id}/activate", ActivateIsland);
            Api("PUT", "users/{userId}/stages/{id}/activate", ActivateStage);
            Api("PUT", "users/{userId}/stages/{id}/complete", CompleteStage);
            Api("GET", "users/{userId}/stages/{id}/stats", r => Ok(StageOf(r)["stats"].DeepClone()));

            Api("GET", "users/{userId}/challenge", r => Ok(ChallengeJson(r.User)));
            Api("PUT", "users/{userId}/challenge", CompleteChallenge);
            Api("POST", "users/{userId}/challenge/extendTime", ExtendChallengeTime);

            Api("GET", "users/{userId}/inventory/personal", PersonalModels);
            Api("PUT", "users/{userId}/share-reward", r => Ok(Effects(Reward(r.User, ShareReward((string)r.Json?["modelId"])))));
            Api("PUT", "users/{userId}/blueprint", SaveModel);
            Api("GET", "users/{userId}/blueprint", r => Ok(new JsonObject { ["blueprints"] = new JsonArray(Ids(r).Select(id => AnyPersonal(r.User, id)).Where(m => m != null).Select(m => m.Blueprint.DeepClone()).ToArray()) }));
            Api("GET", "users/{userId}/blueprint/{id}", r => Ok((AnyPersonal(r.User, r["id"]) ?? throw NotFound("blueprint " + r["id"])).Blueprint.DeepClone()));
            Api("POST", "users/{userId}/blueprint/{id}", EditModel);
            Api("PUT", "users/{userId}/blueprint/{id}/rename", RenameModel);
            Api("DELETE", "users/{userId}/blueprint/{id}", RemoveModel);
            Api("GET", "users/{userId}/friends/{friendId}/blueprints/{id}", FriendBlueprint);

            Api("PUT", "users/{userId}/lots/{id}/activate", ActivateLot);
            Api("PUT", "users/{userId}/patches/{id}/activate", ActivatePatch);
            Api("PUT", "users/{userId}/spots/{id}/start/{modelType}/{modelId}", StartSpot);
            Api("PUT", "users/{userId}/spots/{id}/stop", r => { Unplace(r.User, SpotOf(r)); return Ok(); });

            Api("GET", "users/{userId}/collections", r => Ok(new JsonObject { ["collections"] = new JsonArray(seed["collections"].AsArray().Select(c => CollectionJson(r.User, c)).ToArray()) }));
            Api("PUT", "users/{userId}/collections/claim/{id}", ClaimCollection);
            Api("GET", "users/{userId}/dailyreward", r => Ok(new JsonObject { ["collectionId"] = seed["dailyReward"]["collectionId"].DeepClone(), ["rewards"] = r.User.DailyRewards.DeepClone() }));
            Api("PUT", "users/{userId}/dailyreward/claim/{day}", ClaimDailyReward);
            Api("PUT", "users/{userId}/claim-periodic-reward", ClaimPeriodicReward);

            Api("GET", "users/{userId}/powerups", r => Ok(new JsonObject { ["powerUps"] = r.User.PowerUps.DeepClone() }));
            Api("PUT", "users/{userId}/powerups/use/{type}", UsePowerUp);
            Api("PUT", "users/{userId}/powerups/buy/{type}", BuyPowerUp);

            Api("GET", "users/{userId}/shop/{market}", r => Ok(seed["products"].DeepClone()));
            Api("GET", "users/{userId}/shop/{market}/product/{productId}", r => Ok((Product(r["productId"]) ?? throw NotFound("product " + r["productId"])).DeepClone()));
            Api("POST", "users/{userId}/shop/{market}/reclaim", Reclaim);

            Api("POST", "users/{userId}/pendent-ads", r => { r.User.PendingAds++; return Ok(); });
            Api("PUT", "users/{userId}/pendent-ads", r => { r.User.PendingAds = Math.Max(0, r.User.PendingAds - 1); return Ok(); });

            Api("POST", "users/{userId}/cheats/addFunds", AddFunds);
            Api("POST", "users/{userId}/cheats/completeManyStages", CompleteManyStages);
            Api("POST", "users/{userId}/cheats/activateDailyReward", ActivateDailyReward);
            Api("GET", "users/{userId}/cheats/challenge/{modelId}", CustomChallenge);
            Api("GET", "users/{userId}/cheats/presets/{presetId}/status", r => r.User.Preset == r["presetId"]
                ? Ok(new JsonObject { ["status"] = "SUCCESS" }) : throw NotFound("preset " + r["presetId"]));
        }

        static Reply Ok(JsonNode body = null) => new Reply(body ?? new JsonObject());

        static Reply NotFound(string what) => new Reply(404, "not_found", "No " + what);

        static Reply Conflict(string error, string message) => new Reply(409, error, message);

        static IEnumerable<string> Ids(Request r) => r.Query.GetValues("id") ?? new string[0];

        static JsonObject Effect(string type, string key, JsonNode value) => new JsonObject { ["type"] = type, [key] = value };

        static JsonObject Effects(IEnumerable<JsonObject> effects, JsonObject into = null)
        {
            into = into ?? new JsonObject();
            into["effects"] = new JsonArray(effects.ToArray<JsonNode>());
            return into;
        }

        static JsonObject Effects(params JsonObject[] effects) => Effects(effects.Where(e => e != null), null);

        // Numbers and flags as the game's SimpleJSON may send them: as JSON numbers or booleans, or as strings.
        static int Int(JsonNode node, int fallback = 0)
        {
            return node is JsonValue value && value.TryGetValue<int>(out var i) ? i : (int)Number(node, fallback);
        }

        static double Number(JsonNode node, double fallback = 0)
        {
            if (node is not JsonValue value) return fallback;
            if (value.TryGetValue<double>(out var d)) return d;
            return value.TryGetValue<string>(out var s) && double.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d) ? d : fallback;
        }

        static bool Bool(JsonNode node)
        {
            if (node is not JsonValue value) return false;
            if (value.TryGetValue<bool>(out var b)) return b;
            return value.TryGetValue<string>(out var s) && bool.TryParse(s, out b) && b;
        }

        static List<JsonObject> Reward(User user, JsonNode reward)
        {
            var effects = new List<JsonObject>();
            if (reward?["sc"] != null)
            {
                user.Sc += Int(reward["sc"]);
                effects.Add(Effect("ADD_SOFT_CURRENCY", "quantity", Int(reward["sc"])));
            }
            if (reward?["hc"] != null)
            {
                user.Hc += Int(reward["hc"]);
                effects.Add(Effect("ADD_HARD_CURRENCY", "quantity", Int(reward["hc"])));
            }
            return effects;
        }

        User NewUser()
        {
            var now = Now();
            var user = new User
            {
                Id = Guid.NewGuid().ToString("N").Substring(0, 12),
                Token = Guid.NewGuid().ToString("N"),
                Vault = (JsonObject)seed["vault"].DeepClone(),
                World = new JsonObject { ["islands"] = seed["islands"].DeepClone() },
                Base = (JsonObject)seed["base"].DeepClone(),
                PowerUps = (JsonArray)seed["powerUps"].DeepClone(),
                NextPeriodicReward = now,
                Stats = new JsonObject
                {
                    ["creationDate"] = now, ["cumulativeLoginDays"] = 1, ["legacyUser"] = false, ["purchases"] = 0,
                    ["profitablePurchases"] = 0, ["playedRandom"] = 0, ["wonRandom"] = 0, ["lostRandom"] = 0, ["quitRandom"] = 0,
                    ["personalModels"] = 0, ["playedFreeMode"] = false, ["modelReplaced"] = false, ["modelRemoved"] = false, ["timeSkipped"] = false
                },
                DailyRewards = new JsonArray(seed["dailyReward"]["rewards"].AsArray().Select((reward, i) => new JsonObject
                {
                    ["day"] = reward["day"].DeepClone(),
                    ["status"] = i == 0 ? Status("UNLOCKED", "readyDate", now) : Status("LOCKED", null, 0),
                    ["prizes"] = reward["prizes"].DeepClone()
                }).ToArray<JsonNode>())
            };
            user.MaxXp = levels[0];
            Users[user.Id] = user;
            return user;
        }

        static JsonObject Status(string id, string dateKey, long date)
        {
            var properties = new JsonObject();
            if (dateKey != null) properties[dateKey] = date;
            return new JsonObject { ["id"] = id, ["properties"] = properties };
        }

        static Reply Credentials(User user) => Ok(new JsonObject { ["id"] = user.Id, ["accessToken"] = user.Token });

        Reply SignUpSocial(Request r)
        {
            var body = r.Json;
            var network = (string)body["network"];
            var socialId = (string)body["data"]?["socialId"];
            if (string.IsNullOrEmpty(network) || string.IsNullOrEmpty(socialId)) throw new Reply(400, "bad_request", "network and data.socialId are needed");
            var user = SocialUser(network, socialId) ?? NewUser();
            user.Socials[network] = socialId;
            return Credentials(user);
        }

        Reply LinkSocial(Request r)
        {
            var body = r.Json;
            var network = (string)body["network"];
            var socialId = (string)body["data"]?["socialId"];
            var owner = SocialUser(network, socialId);
            if (owner == null) r.User.Socials[network] = socialId;
            return Credentials(owner ?? r.User);
        }

        const string Facebook = "FACEBOOK";

        static User SocialUser(string network, string socialId) => Users.Values.FirstOrDefault(u => u.Socials.TryGetValue(network, out var id) && id == socialId);

        // The seed's Facebook friends (those of the Facebook stand-in's user) play the game too; a friend with a model challenges each
        // player who signs in with Facebook for the first time.
        void AddFacebookFriend(JsonNode friend)
        {
            var user = NewUser();
            user.Profile = new JsonObject { ["name"] = friend["name"].DeepClone() };
            user.Socials[Facebook] = (string)friend["socialId"];
            if (friend["model"] == null) return;
            var blueprint = (JsonObject)friend["model"].DeepClone();
            blueprint["id"] = "personal-" + user.Id + "-1";
            user.Personal.Add(new PersonalModel { Blueprint = blueprint, UpdatedAt = Now() });
            user.Count("personalModels");
        }

        static JsonObject SocialChallenge(User from, string network, JsonNode blueprintId, JsonNode blueprintVersion, JsonNode displayName) => new JsonObject
        {
            ["id"] = Guid.NewGuid().ToString("N").Substring(0, 8),
            ["accountId"] = from.Id,
            ["socialId"] = from.Socials.TryGetValue(network, out var own) ? own : from.Id,
            ["socialNetwork"] = network,
            ["blueprintId"] = blueprintId?.DeepClone(),
            ["blueprintVersion"] = blueprintVersion?.DeepClone(),
            ["displayName"] = displayName?.DeepClone()
        };

        Reply SocialLogin(Request r)
        {
            var body = r.Json;
            var network = (string)body["network"];
            var first = !r.User.Socials.ContainsKey(network);
            r.User.Socials[network] = (string)body["socialId"];
            if (first && network == Facebook)
                foreach (var friend in seed["facebookFriends"].AsArray().Where(f => f["model"] != null).Select(f => SocialUser(Facebook, (string)f["socialId"])))
                {
                    var model = friend.Personal[0].Blueprint;
                    r.User.SocialChallenges.Add(SocialChallenge(friend, network, model["id"], model["version"], model["displayName"]));
                }
            return Ok();
        }

        Reply SendSocialChallenge(Request r)
        {
            var body = r.Json;
            var network = (string)body["socialNetwork"];
            var friend = SocialUser(network, (string)body["socialId"]);
            friend?.SocialChallenges.Add(SocialChallenge(r.User, network, body["blueprintId"], body["blueprintVersion"], body["displayName"]));
            return Ok(Effects());
        }

        Reply CompleteSocialChallenge(Request r)
        {
            var challenge = r.User.SocialChallenges.FirstOrDefault(c => (string)c["id"] == r["id"]) ?? throw NotFound("social challenge " + r["id"]);
            r.User.SocialChallenges.Remove(challenge);
            return Ok(Effects(Reward(r.User, seed["socialChallengeReward"])));
        }

        Reply Preset(Request r)
        {
            var islands = seed["presets"][r["presetId"]] ?? throw NotFound("preset " + r["presetId"]);
            var user = NewUser();
            user.Preset = r["presetId"];
            user.Profile = new JsonObject { ["name"] = "Preset", ["age"] = 20, ["gender"] = "M", ["avatar"] = "AVATAR_A" };
            foreach (var island in user.World["islands"].AsArray().Take((int)islands))
            {
                island["state"] = "Completed";
                foreach (var stage in island["stages"].AsArray()) Complete(user, stage.AsObject(), 3);
            }
            return Credentials(user);
        }

        Reply Rate(Request r)
        {
            if (Users.Values.All(u => u.Token != r.Token)) throw new Reply(401, "unauthorized", "Weldaza-Access-Token of no user");
            if (!new[] { "Like", "Dislike", "Skip" }.Contains(r["valuation"])) throw new Reply(400, "bad_request", "valuation is Like, Dislike or Skip");
            var key = r["modelId"] + "/" + r["valuation"];
            ratings[key] = ratings.TryGetValue(key, out var count) ? count + 1 : 1;
            return Ok();
        }

        Reply CreateProfile(Request r)
        {
            var body = r.Json;
            var name = (string)body["name"];
            if (string.IsNullOrEmpty(name) || name.Length < 3) throw new Reply(400, "bad_request", "name needs 3 characters");
            r.User.Profile = new JsonObject
            {
                ["name"] = name, ["age"] = body["age"]?.DeepClone(), ["gender"] = body["gender"]?.DeepClone(), ["avatar"] = body["avatar"]?.DeepClone()
            };
            return Ok();
        }

        static Reply RegisterDevice(Request r)
        {
            var device = r.Json.AsObject();
            r.User.Devices.RemoveAll(d => (string)d["id"] == (string)device["id"]);
            r.User.Devices.Add(device);
            return Ok();
        }

        static Reply Flag(Request r, string stat)
        {
            r.User.Stats[stat] = true;
            return Ok();
        }

        JsonObject SeedBlueprint(string id) => seed["blueprints"].AsArray().FirstOrDefault(b => (string)b["id"] == id)?.DeepClone().AsObject();

        // Level and XP: the seed's "levels" are the XP each level needs.
        JsonObject AddXp(User user, int xp)
        {
            if (xp <= 0) return null;
            user.Xp += xp;
            while (user.Level < levels.Length && user.Xp >= levels[user.Level - 1])
            {
                user.Xp -= levels[user.Level - 1];
                user.Level++;
            }
            user.MaxXp = levels[Math.Min(user.Level, levels.Length) - 1];
            return Effect("SET_LEVEL", "level", user.LevelJson());
        }

        JsonObject StageOf(Request r) => r.User.Stage(r["id"]) ?? throw NotFound("stage " + r["id"]);

        // The unlock conditions of a "lock" that the server can check: level, island state, stage state.
        static string LockedBy(User user, JsonNode node)
        {
            var locked = node["lock"];
            if (locked == null) return null;
            if (locked["level"] != null && Int(locked["level"]) > user.Level) return "needs level " + locked["level"];
            foreach (var kind in new[] { "island", "stage" })
            {
                var condition = locked[kind];
                if (condition == null) continue;
                var target = kind == "island" ? user.Island((string)condition["id"]) : user.Stage((string)condition["id"]);
                if (target != null && !string.Equals((string)target["state"], (string)condition["state"], StringComparison.OrdinalIgnoreCase))
                    return "needs " + kind + " " + condition["id"] + " " + condition["state"];
            }
            return null;
        }

        Reply ActivateIsland(Request r)
        {
            var island = r.User.Island(r["id"]) ?? throw NotFound("island " + r["id"]);
            var locked = LockedBy(r.User, island);
            if (locked != null) return Conflict("locked", "Island " + r["id"] + " " + locked);
            if ((string)island["state"] == "Available") island["state"] = "Activated";
            return Ok();
        }

        Reply ActivateStage(Request r)
        {
            var stage = StageOf(r);
            var locked = LockedBy(r.User, stage) ?? LockedBy(r.User, r.User.World["islands"].AsArray().First(i => i["stages"].AsArray().Contains(stage)));
            if (locked != null) return Conflict("locked", "Stage " + r["id"] + " " + locked);
            var cost = Int(stage["cost"]?["sc"]);
            if (cost > r.User.Sc) return Conflict("not_enough_sc", "Stage " + r["id"] + " costs " + cost);
            r.User.Sc -= cost;
            if ((string)stage["state"] != "Completed") stage["state"] = "Activated";
            return Ok();
        }

        // The stage timer's stars: 3 within the stage's third time (its grades' last seconds), 2 within its second, else 1. Mistakes
        // lower it: with any the grade is 2 at most, with more than a fifth of the voxels placed 1.
        static int Grade(JsonNode stage, JsonNode body)
        {
            var seconds = Number(body["seconds"]);
            var byTime = seconds <= Int(stage["grades"]?[2], int.MaxValue) ? 3 : seconds <= Int(stage["grades"]?[1], int.MaxValue) ? 2 : 1;
            var placed = Int(body["placed"]);
            var mistakes = Int(body["missed"]) + Int(body["glitches"]);
            return Math.Min(byTime, mistakes == 0 ? 3 : mistakes <= Math.Max(1, placed / 5) ? 2 : 1);
        }

        JsonObject Complete(User user, JsonObject stage, int grade, JsonNode body = null)
        {
            var firstTime = (string)stage["state"] != "Completed";
            stage["state"] = "Completed";
            stage["grade"] = Math.Max(grade, Int(stage["grade"]));
            var builtCount = Int(stage["stats"]?["builtCount"]) + 1;
            var stats = new JsonObject();
            foreach (var key in new[] { "seconds", "missed", "glitches", "maxStreak", "placed" }) stats[key] = body?[key]?.DeepClone() ?? 0;
            stats["builtCount"] = builtCount;
            stage["stats"] = stats;
            var island = user.World["islands"].AsArray().First(i => i["stages"].AsArray().Contains(stage));
            island["state"] = island["stages"].AsArray().All(s => (string)s["state"] == "Completed") ? "Completed" : "Activated";
            return firstTime ? AddXp(user, Int(stage["xp"])) : null;
        }

        Reply CompleteStage(Request r)
        {
            var stage = StageOf(r);
            var body = r.Json;
            var grade = Grade(stage, body);
            var effects = new List<JsonObject> { Effect("SET_GRADE", "grade", new JsonObject { ["value"] = grade, ["stageId"] = r["id"] }) };
            effects.AddRange(Reward(r.User, stage["reward"]));
            var level = Complete(r.User, stage, grade, body);
            if (level != null) effects.Add(level);
            return Ok(Effects(effects, new JsonObject { ["grade"] = grade, ["builtCount"] = stage["stats"]["builtCount"].DeepClone() }));
        }

        JsonObject Challenge(User user) => seed["challenges"][user.ChallengeIndex % seed["challenges"].AsArray().Count].AsObject();

        JsonObject ChallengeJson(User user)
        {
            var challenge = (JsonObject)Challenge(user).DeepClone();
            challenge.Remove("xp");
            challenge["firstTime"] = user.ChallengeFirstTime;
            return challenge;
        }

        JsonObject ModelJson(string blueprintId, string rarity)
        {
            var blueprint = SeedBlueprint(blueprintId) ?? throw NotFound("blueprint " + blueprintId);
            return new JsonObject
            {
                ["id"] = blueprintId, ["displayName"] = blueprint["displayName"].DeepClone(), ["displayDescription"] = blueprint["displayDescription"].DeepClone(),
                ["blueprintId"] = blueprintId, ["blueprintVersion"] = blueprint["version"].DeepClone(), ["rarity"] = rarity
            };
        }

        JsonObject AddModel(User user, string blueprintId, string rarity)
        {
            var model = ModelJson(blueprintId, rarity);
            var owned = user.Model(blueprintId);
            if (owned != null) owned["quantity"] = (int)owned["quantity"] + 1;
            else
            {
                owned = (JsonObject)model.DeepClone();
                owned["quantity"] = 1;
                user.Models.Add(owned);
            }
            return Effect("ADD_MODEL", "model", model);
        }

        // The coins a share or a video brings, as the game shows them: a Hypercube model's win reward, else the sell reward of the
        // rarity the game names (a stage's model exceptional, a collection's shiny model shiny, a personal model common).
        JsonNode ShareReward(string modelId)
        {
            var rarity = seed["islands"].AsArray().Any(i => i["stages"].AsArray().Any(s => (string)s["blueprintId"] == modelId)) ? "EXCEPTIONAL"
                : seed["collections"].AsArray().Any(c => (string)c["shinyBlueprintId"] == modelId) ? "SHINY" : "COMMON";
            return seed["challenges"].AsArray().FirstOrDefault(c => (string)c["blueprintId"] == modelId)?["reward"] ?? seed["sellRewards"][rarity];
        }

        string RarityOf(string blueprintId) => (string)seed["challenges"].AsArray().FirstOrDefault(c => (string)c["blueprintId"] == blueprintId)?["rarity"] ?? "COMMON";

        Reply CompleteChallenge(Request r)
        {
            var body = r.Json;
            var user = r.User;
            var challenge = Challenge(user);
            user.Count("playedRandom");
            var effects = new List<JsonObject>();
            if (Bool(body["quit"])) user.Count("quitRandom");
            else if (Bool(body["success"]))
            {
                user.Count("wonRandom");
                effects.Add(AddModel(user, (string)challenge["blueprintId"], (string)challenge["rarity"]));
                effects.AddRange(Reward(user, challenge["reward"]));
                var level = AddXp(user, Int(challenge["xp"]));
                if (level != null) effects.Add(level);
                user.ChallengeIndex++;
                user.ChallengeFirstTime = false;
            }
            else user.Count("lostRandom");
            return Ok(Effects(effects));
        }

        Reply ExtendChallengeTime(Request r)
        {
            var extension = Challenge(r.User)["rules"].AsArray().Select(rule => rule["properties"]?["extension"]).FirstOrDefault(e => e != null)
                ?? throw new Reply(409, "not_allowed", "The challenge's time cannot be extended");
            var cost = Int(extension["cost"]?["hc"]);
            if (cost > r.User.Hc) return Conflict("not_enough_hc", "More time costs " + cost + " gems, the user has " + r.User.Hc);
            r.User.Hc -= cost;
            return Ok();
        }

        Reply CustomChallenge(Request r)
        {
            // A model of the inventory (its rebuild), or any seed blueprint (the cheat panel's Editor).
            var model = r.User.Model(r["modelId"]) ?? ModelJson(r["modelId"], RarityOf(r["modelId"]));
            var seeded = seed["challenges"].AsArray().FirstOrDefault(c => (string)c["blueprintId"] == (string)model["blueprintId"]);
            return Ok(new JsonObject
            {
                ["displayName"] = model["displayName"].DeepClone(), ["blueprintId"] = model["blueprintId"].DeepClone(),
                ["blueprintVersion"] = model["blueprintVersion"].DeepClone(), ["rules"] = seeded?["rules"].DeepClone() ?? new JsonArray(),
                ["firstTime"] = false, ["collectionId"] = seeded?["collectionId"].DeepClone() ?? "", ["rarity"] = model["rarity"].DeepClone()
            });
        }

        Reply PersonalModels(Request r)
        {
            const int pageSize = 20;
            long updatedFrom;
            if (!long.TryParse(r.Query["updatedFrom"], out updatedFrom)) updatedFrom = Now();
            var older = r.User.Personal.Where(m => m.UpdatedAt <= updatedFrom).OrderByDescending(m => m.UpdatedAt).ToList();
            var page = older.Take(pageSize).ToList();
            return Ok(new JsonObject
            {
                ["endOfNews"] = older.Count <= pageSize,
                ["lastUpdated"] = page.Count > 0 ? (page.Last().UpdatedAt - 1).ToString() : updatedFrom.ToString(),
                ["models"] = new JsonArray(page.Select(m => new JsonObject
                {
                    ["blueprintId"] = m.Id, ["blueprintVersion"] = m.Version, ["available"] = !m.Placed
                }).ToArray<JsonNode>())
            });
        }

        // A personal model's update time, after every other of the user's, so each page of the list ends between two models.
        static long Updated(User user) => Math.Max(Now(), user.Personal.Select(m => m.UpdatedAt).DefaultIfEmpty(0).Max() + 1);

        static PersonalModel AnyPersonal(User user, string id) => user?.PersonalModel(id) ?? Users.Values.Select(u => u.PersonalModel(id)).FirstOrDefault(m => m != null);

        static JsonObject BlueprintBody(Request r)
        {
            var blueprint = r.Json as JsonObject;
            if (blueprint?["voxels"] is not JsonArray || blueprint["size"] is not JsonObject || blueprint["palette"] is not JsonArray)
                throw new Reply(400, "bad_blueprint", "A blueprint needs size, palette and voxels");
            return blueprint;
        }

        Reply SaveModel(Request r)
        {
            var blueprint = BlueprintBody(r);
            var id = "personal-" + r.User.Id + "-" + (r.User.Personal.Count + 1) + "-" + Guid.NewGuid().ToString("N").Substring(0, 4);
            blueprint["id"] = id;
            blueprint["version"] = 1;
            r.User.Personal.Add(new PersonalModel { Blueprint = blueprint, UpdatedAt = Updated(r.User) });
            r.User.Count("personalModels");
            return Ok(new JsonObject { ["id"] = id });
        }

        PersonalModel OwnModel(Request r) => r.User.PersonalModel(r["id"]) ?? throw NotFound("personal model " + r["id"]);

        Reply EditModel(Request r)
        {
            var model = OwnModel(r);
            var blueprint = BlueprintBody(r);
            blueprint["id"] = model.Id;
            blueprint["version"] = model.Version + 1;
            model.Blueprint = blueprint;
            model.UpdatedAt = Updated(r.User);
            return Ok(new JsonObject { ["version"] = model.Version });
        }

        Reply RenameModel(Request r)
        {
            var model = OwnModel(r);
            if (string.IsNullOrWhiteSpace(r.Body)) throw new Reply(400, "bad_request", "The body is the new name");
            model.Blueprint["displayName"] = r.Body;
            model.Blueprint["version"] = model.Version + 1;
            model.UpdatedAt = Updated(r.User);
            return Ok(new JsonObject { ["version"] = model.Version });
        }

        Reply RemoveModel(Request r)
        {
            var model = OwnModel(r);
            foreach (var spot in r.User.Spots.Where(s => (string)s["model"]?["blueprintId"] == model.Id).ToList()) spot.Remove("model");
            r.User.Personal.Remove(model);
            r.User.Count("personalModels", -1);
            return Ok();
        }

        Reply FriendBlueprint(Request r)
        {
            var friend = FindUser(r["friendId"]) ?? throw NotFound("user " + r["friendId"]);
            return Ok((friend.PersonalModel(r["id"]) ?? throw NotFound("blueprint " + r["id"])).Blueprint.DeepClone());
        }

        Reply ActivateLot(Request r)
        {
            var lot = r.User.Base["lots"].AsArray().FirstOrDefault(l => (string)l["id"] == r["id"]) ?? throw NotFound("lot " + r["id"]);
            var locked = LockedBy(r.User, lot);
            if (locked != null) return Conflict("locked", "Lot " + r["id"] + " " + locked);
            lot["state"] = "Active";
            return Ok();
        }

        Reply ActivatePatch(Request r)
        {
            var patch = r.User.Base["lots"].AsArray().SelectMany(l => l["patches"].AsArray()).FirstOrDefault(p => (string)p["id"] == r["id"]) ?? throw NotFound("patch " + r["id"]);
            if ((string)patch["state"] == "Active") return Conflict("already_active", "Patch " + r["id"] + " is active");
            var cost = Int(patch["cost"]?["hc"]);
            if (cost > r.User.Hc) return Conflict("not_enough_hc", "Patch " + r["id"] + " costs " + cost + " gems");
            r.User.Hc -= cost;
            patch["state"] = "Active";
            return Ok();
        }

        JsonObject SpotOf(Request r) => r.User.Spots.FirstOrDefault(s => (string)s["id"] == r["id"]) ?? throw NotFound("spot " + r["id"]);

        static void Unplace(User user, JsonObject spot)
        {
            var placed = spot["model"];
            if (placed == null) return;
            if ((string)placed["type"] == "PERSONAL")
            {
                var personal = user.PersonalModel((string)placed["blueprintId"]);
                if (personal != null) personal.Placed = false;
            }
            else
            {
                var model = user.Model((string)placed["blueprintId"]);
                if (model != null) model["quantity"] = (int)model["quantity"] + 1;
            }
            spot.Remove("model");
        }

        Reply StartSpot(Request r)
        {
            var user = r.User;
            var spot = SpotOf(r);
            JsonObject placed;
            if (r["modelType"] == "PERSONAL")
            {
                var personal = user.PersonalModel(r["modelId"]);
                if (personal == null || personal.Placed) return Conflict("not_available", "Personal model " + r["modelId"] + " is not available");
                if (Bool(spot["shiny"])) return Conflict("rarity_not_allowed", "Spot " + r["id"] + " takes shiny models");
                Unplace(user, spot);
                personal.Placed = true;
                placed = new JsonObject
                {
                    ["blueprintId"] = personal.Id, ["blueprintVersion"] = personal.Version, ["displayName"] = personal.Blueprint["displayName"]?.DeepClone(),
                    ["type"] = "PERSONAL", ["rarity"] = "PERSONAL"
                };
            }
            else
            {
                var model = user.Model(r["modelId"]);
                if (model == null || (int)model["quantity"] < 1) return Conflict("not_available", "Model " + r["modelId"] + " is not in the inventory");
                if (Bool(spot["shiny"]) != ((string)model["rarity"] == "SHINY")) return Conflict("rarity_not_allowed", "Spot " + r["id"] + " does not take " + model["rarity"]);
                Unplace(user, spot);
                model["quantity"] = (int)model["quantity"] - 1;
                placed = new JsonObject
                {
                    ["blueprintId"] = model["blueprintId"].DeepClone(), ["blueprintVersion"] = model["blueprintVersion"].DeepClone(),
                    ["displayName"] = model["displayName"].DeepClone(), ["type"] = "HYPERCUBE", ["rarity"] = model["rarity"].DeepClone()
                };
            }
            spot["model"] = placed;
            return Ok();
        }

        JsonObject CollectionJson(User user, JsonNode collection)
        {
            var json = (JsonObject)collection.DeepClone();
            json["claimed"] = user.ClaimedCollections.Contains((string)collection["collectionId"]);
            return json;
        }

        Reply ClaimCollection(Request r)
        {
            var collection = seed["collections"].AsArray().FirstOrDefault(c => (string)c["collectionId"] == r["id"]) ?? throw NotFound("collection " + r["id"]);
            if (r.User.ClaimedCollections.Contains(r["id"])) return Conflict("already_claimed", "Collection " + r["id"] + " is claimed");
            if (!collection["blueprintIds"].AsArray().All(b => r.User.Model((string)b) != null)) return Conflict("not_completed", "Collection " + r["id"] + " is not complete");
            r.User.ClaimedCollections.Add(r["id"]);
            return Ok(Effects(AddModel(r.User, (string)collection["shinyBlueprintId"], "SHINY")));
        }

        IEnumerable<JsonObject> Prize(User user, JsonNode prize)
        {
            var properties = prize["properties"];
            switch ((string)prize["id"])
            {
                case "SOFT_CURRENCY": return Reward(user, new JsonObject { ["sc"] = properties["quantity"].DeepClone() });
                case "HARD_CURRENCY": return Reward(user, new JsonObject { ["hc"] = properties["quantity"].DeepClone() });
                case "MODEL": return new[] { AddModel(user, (string)properties["blueprintId"], RarityOf((string)properties["blueprintId"])) };
                case "ADD_POWERUP": return AddPowerUp(user, (string)properties["powerUp"], (int)properties["quantity"]);
                default: return new JsonObject[0];
            }
        }

        static IEnumerable<JsonObject> AddPowerUp(User user, string id, int quantity)
        {
            var powerUp = user.PowerUp(id);
            if (powerUp == null) yield break;
            if ((bool)powerUp["locked"])
            {
                powerUp["locked"] = false;
                yield return Effect("UNLOCK_POWER_UP", "powerUp", id);
            }
            powerUp["quantity"] = (int)powerUp["quantity"] + quantity;
            var effect = Effect("ADD_POWER_UP", "id", id);
            effect["quantity"] = quantity;
            yield return effect;
        }

        Reply ClaimDailyReward(Request r)
        {
            var rewards = r.User.DailyRewards;
            var index = rewards.ToList().FindIndex(d => d["day"].ToString() == r["day"]);
            if (index < 0) throw NotFound("day " + r["day"]);
            var status = rewards[index]["status"];
            var now = Now();
            if ((string)status["id"] != "UNLOCKED" || (long)status["properties"]["readyDate"] > now)
                return Conflict("not_ready", "Day " + r["day"] + " is " + status["id"] + ((string)status["id"] == "UNLOCKED" ? " from " + status["properties"]["readyDate"] : ""));
            var effects = rewards[index]["prizes"].AsArray().SelectMany(p => Prize(r.User, p)).ToList();
            rewards[index]["status"] = Status("CLAIMED", "claimedDate", now);
            if (index + 1 < rewards.Count) rewards[index + 1]["status"] = Status("UNLOCKED", "readyDate", now + Day);
            return Ok(Effects(effects));
        }

        Reply ActivateDailyReward(Request r)
        {
            var next = r.User.DailyRewards.FirstOrDefault(d => (string)d["status"]["id"] != "CLAIMED");
            if (next != null) next["status"] = Status("UNLOCKED", "readyDate", Now());
            return Ok();
        }

        Reply ClaimPeriodicReward(Request r)
        {
            var now = Now();
            if (r.User.NextPeriodicReward > now) return Conflict("not_ready", "The periodic reward is ready at " + r.User.NextPeriodicReward);
            var periodic = seed["periodicReward"];
            var effects = Reward(r.User, periodic["reward"]);
            r.User.NextPeriodicReward = now + (long)periodic["hours"] * 3600 * 1000;
            return Ok(Effects(effects, new JsonObject { ["next_claim_date"] = r.User.NextPeriodicReward }));
        }

        Reply UsePowerUp(Request r)
        {
            var powerUp = r.User.PowerUp(r["type"]) ?? throw NotFound("power-up " + r["type"]);
            if ((bool)powerUp["locked"] || (int)powerUp["quantity"] < 1) return Conflict("out_of_stock", "No " + r["type"] + " to use");
            powerUp["quantity"] = (int)powerUp["quantity"] - 1;
            return Ok();
        }

        Reply BuyPowerUp(Request r)
        {
            var powerUp = r.User.PowerUp(r["type"]) ?? throw NotFound("power-up " + r["type"]);
            var quantity = Int(r.Json["quantity"], 1);
            if (quantity < 1) throw new Reply(400, "bad_request", "quantity must be positive");
            if ((bool)powerUp["locked"]) return Conflict("locked", r["type"] + " is locked");
            var cost = Int(powerUp["cost"]?["hc"]) * quantity;
            if (cost > r.User.Hc) return Conflict("not_enough_hc", quantity + " " + r["type"] + " cost " + cost + " gems, the user has " + r.User.Hc);
            r.User.Hc -= cost;
            powerUp["quantity"] = (int)powerUp["quantity"] + quantity;
            return Ok();
        }

        JsonNode Product(string id) => seed["products"]["hc"].AsArray().Concat(seed["products"]["sc"].AsArray())
            .FirstOrDefault(p => (string)p["id"] == id || (string)p["promotion"]?["id"] == id);

        // Coins for gems (the valdelin market) are paid from the user's gems; gems are granted only for a store receipt of that product,
        // one that the Unity IAP stand-in's Google Play signed, once per order.
        Reply Reclaim(Request r)
        {
            var body = r.Json;
            var productId = (string)body["productId"];
            var product = Product(productId) ?? throw NotFound("product " + productId);
            var quantity = (int)product["quantity"];
            if (seed["products"]["sc"].AsArray().Contains(product))
            {
                string transactionId = null;
                try { transactionId = (string)JsonNode.Parse((string)body["data"] ?? "{}")?["transactionId"]; }
                catch (Exception) { }
                if (transactionId != null && !r.User.Transactions.Add(transactionId)) return Ok(Effects());
                var gems = int.Parse((string)product["cost"]["amount"]);
                if (gems > r.User.Hc) return Conflict("not_enough_hc", productId + " costs " + gems + " gems");
                r.User.Hc -= gems;
                r.User.Sc += quantity;
                r.User.Count("purchases");
                return Ok(Effects(Effect("REMOVE_HARD_CURRENCY", "quantity", gems), Effect("ADD_SOFT_CURRENCY", "quantity", quantity)));
            }
            var order = StoreOrder(body["data"], productId) ?? throw new Reply(409, "invalid_receipt", "No store receipt of " + productId);
            if (!r.User.Transactions.Add(order)) return Ok(Effects());
            r.User.Hc += quantity;
            r.User.Count("purchases");
            r.User.Count("profitablePurchases");
            return Ok(Effects(Effect("ADD_HARD_CURRENCY", "quantity", quantity)));
        }

        // The order id of a Google Play receipt ({"json": purchase, "signature"}) of that product with the store's signature, else null.
        static string StoreOrder(JsonNode data, string productId)
        {
            try
            {
                var purchase = (string)data["json"];
                // Google Play signs a purchase's JSON with RSA, and the signature is checked
                // against the app's public key. This stub instead compares the signature with a
                // Base64 HMAC-SHA256 of the purchase under a fixed shared key, so only receipts
                // signed with that key pass.
                using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(StoreSigningKey)))
                    if (Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(purchase))) != (string)data["signature"]) return null;
                var order = JsonNode.Parse(purchase);
                return (string)order["productId"] == productId ? (string)order["orderId"] : null;
            }
            catch (Exception) { return null; }
        }

        Reply AddFunds(Request r)
        {
            var effects = new List<JsonObject>();
            foreach (var fund in r.Json["funds"]?.AsArray() ?? new JsonArray())
            {
                var type = (string)fund["type"];
                if (type != "sc" && type != "hc") throw new Reply(400, "bad_request", "fund type is sc or hc");
                effects.AddRange(Reward(r.User, new JsonObject { [type] = fund["quantity"].DeepClone() }));
            }
            return Ok(Effects(effects));
        }

        Reply CompleteManyStages(Request r)
        {
            var many = Int(r.Json["manyStages"]);
            foreach (var stage in r.User.Stages.Where(s => (string)s["state"] != "Completed").Take(many).ToList())
            {
                Reward(r.User, stage["reward"]);
                Complete(r.User, stage, 3);
            }
            return Ok();
        }
    }
}
