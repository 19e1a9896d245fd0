/*
 * Deserializes a JSON string into a Config using Newtonsoft.Json.
 */
using Newtonsoft.Json;

namespace Garvotor.Ads.Framework
{
	public static class ConfigParser
	{
		public static Config Parse(string data)
		{
			return JsonConvert.DeserializeObject<Config>(data);
		}
	}
}
