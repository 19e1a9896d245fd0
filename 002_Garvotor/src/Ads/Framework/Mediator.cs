/*
 * Configured mediator made of an id and a JSON-serialized map of app ids, from which AppId reads
 * only the Android entry.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Garvotor.Ads.Framework
{
	public class Mediator
	{
		private const string AppIdKey = "Android";

		public Mediator(string id, Dictionary<string, string> appIds)
		{
			Id = id;
			AppIds = appIds;
		}

		public string Id { get; private set; }

		[JsonProperty]
		private Dictionary<string, string> AppIds { get; set; }

		[JsonIgnore]
		public string AppId
		{
			get
			{
				// The dictionary indexer throws KeyNotFoundException when the map has no such
				// entry.
				return AppIds[AppIdKey];
			}
		}
	}
}
