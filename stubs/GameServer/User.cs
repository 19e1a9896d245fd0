// Stand-in for the game's HTTP server (see README): one player's state, kept in memory and saved in the state file.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace GameServer
{
    public class PersonalModel
    {
        public JsonObject Blueprint;
        public long UpdatedAt;
        public bool Placed;

        public string Id => (string)Blueprint["id"];
        public int Version => (int)Blueprint["version"];
    }

    public class User
    {
        public string Id;
        public string Token;
        public string Preset;
        public JsonObject Profile = new JsonObject();
        public JsonObject Vault;
        public JsonObject World;
        public JsonObject Base;
        public JsonArray Models = new JsonArray();
        public int ChallengeIndex;
        public bool ChallengeFirstTime = true;
        public int Level = 1;
        public int Xp;
        public int MaxXp;
        public JsonObject Stats;
        public JsonObject Preferences = new JsonObject();
        public long NextPeriodicReward;
        public JsonArray DailyRewards;
        public JsonArray PowerUps;
        public HashSet<string> ClaimedCollections = new HashSet<string>();
        public HashSet<string> Transactions = new HashSet<string>();
        public Dictionary<string, string> Socials = new Dictionary<string, string>();
        public List<JsonObject> SocialChallenges = new List<JsonObject>();
        public List<PersonalModel> Personal = new List<PersonalModel>();
        public List<JsonObject> Devices = new List<JsonObject>();
        public int PendingAds;

        [JsonIgnore]
        public int Sc
        {
            get => (int)Vault["sc"];
            set => Vault["sc"] = value;
        }

        [JsonIgnore]
        public int Hc
        {
            get => (int)Vault["hc"];
            set => Vault["hc"] = value;
        }

        public IEnumerable<JsonObject> Stages => World["islands"].AsArray().SelectMany(i => i["stages"].AsArray()).Cast<JsonObject>();

        public JsonObject Stage(string id) => Stages.FirstOrDefault(s => (string)s["id"] == id);

        public JsonObject Island(string id) => World["islands"].AsArray().Cast<JsonObject>().FirstOrDefault(i => (string)i["id"] == id);

        public IEnumerable<JsonObject> Spots => Base["lots"].AsArray().SelectMany(l => l["patches"].AsArray())
            .SelectMany(p => p["spots"].AsArray()).Cast<JsonObject>();

        public JsonObject Model(string id) => Models.Cast<JsonObject>().FirstOrDefault(m => (string)m["id"] == id);

        public PersonalModel PersonalModel(string id) => Personal.FirstOrDefault(m => m.Id == id);

        public JsonObject PowerUp(string id) => PowerUps.Cast<JsonObject>().FirstOrDefault(p => (string)p["id"] == id);

        public void Count(string stat, int by = 1)
        {
            Stats[stat] = (int)(Stats[stat] ?? 0) + by;
        }

        public JsonObject State(JsonObject challenge, JsonObject sellRewards, long now)
        {
            return new JsonObject
            {
                ["serverTime"] = now.ToString(),
                ["profile"] = Profile.DeepClone(),
                ["vault"] = Vault.DeepClone(),
                ["world"] = World.DeepClone(),
                ["base"] = Base.DeepClone(),
                ["inventory"] = new JsonObject { ["models"] = Models.DeepClone(), ["rewards"] = sellRewards.DeepClone() },
                ["challenge"] = challenge,
                ["level"] = LevelJson(),
                ["stats"] = Stats.DeepClone(),
                ["preferences"] = Preferences.DeepClone(),
                ["campaignTag"] = "",
                ["next_periodic_reward"] = NextPeriodicReward
            };
        }

        public JsonObject LevelJson()
        {
            return new JsonObject
            {
                ["value"] = Level,
                ["experience"] = new JsonObject { ["current"] = Xp, ["max"] = MaxXp }
            };
        }
    }
}
