/*
 * Creates the player profile: it validates the name and age, updates the local profile, and POSTs
 * the name, gender code, age and avatar as JSON.
 */
using Game.PlayerData;
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.Profiles
{
    public class CreateProfileCommand : CommandVoid 
    {
        string name;
        UserGender gender;
        int age;
        UserAvatar avatar; 

        public CreateProfileCommand(string name, UserGender gender, int age, UserAvatar avatar) 
        {
            this.name = name;
            this.gender = gender;
            this.age = age;
            this.avatar = avatar;
        }

        protected override Validation Validate()
        {
            // The checks run in order and stop at the first failure. A null or empty name gives
            // EmptyName, a name under three characters (for example "Al", length 2) gives
            // ShortName, and an age of zero or below gives InvalidAge.
            if (string.IsNullOrEmpty(name))
                return new Validation(RejectCause.EmptyName);
            if (name.Length < 3)
                return new Validation(RejectCause.ShortName);
            if (age <= 0)
                return new Validation(RejectCause.InvalidAge);

            return Validation.Ok;
        }

        protected override void PreProcess()
        {
            playerFacade.GetProfile().Update(name, gender, age, avatar);
        }

        public override IHttpRequest CreateRequest()
        {
            string resource = GetUrl("users/{userId}/profile");

            JSONClass requestBody = CreateRequestBody();
            return HttpRequestFactory.Post(resource, requestBody);
        }

        private JSONClass CreateRequestBody()
        {
            // Gender is sent as "F" for FEMALE and as "M" for every other value; the avatar is
            // sent as its ToString text.
            var requestBody = new JSONClass
            {
                {"name", name},
                {"gender", gender == UserGender.FEMALE ? "F" : "M"},
                {"age", age},
                {"avatar", avatar.ToString()}
            };
            return requestBody;
        }
    }
}
