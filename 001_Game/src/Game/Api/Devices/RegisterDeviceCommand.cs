/*
 * Registers the device id and notification token with the server as a POST to the user's devices
 * path, with FailFast overridden to false.
 */
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.Devices
{
    public class RegisterDeviceCommand : CommandVoid
    {
        string deviceId;
        string notificationToken;

        public RegisterDeviceCommand(string deviceId, string notificationToken)
        {
            this.deviceId = deviceId;
            this.notificationToken = notificationToken;
        }

        /// <summary>
        /// Overrides the base property to return false for this command.
        /// </summary>
        public override bool FailFast
        {
            get { return false; }
        }

        public override IHttpRequest CreateRequest()
        {
            string url = GetUrl("users/{userId}/devices");
            JSONClass requestBody = CreateRequestBody();
            return HttpRequestFactory.Post(url, requestBody);
        }

        /// <summary>
        /// The body has exactly two keys, id and notificationToken, taken from the constructor
        /// arguments.
        /// </summary>
        JSONClass CreateRequestBody()
        {
            var dataJson = new JSONClass();
            dataJson.Add("id", deviceId);
            dataJson.Add("notificationToken", notificationToken);
            return dataJson;
        }
    }
}
