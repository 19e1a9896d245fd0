/*
 * Holds a blueprint id, a version number and an optional thumbnail URL, all set once in the
 * constructor and read-only afterwards.
 */
namespace Game.Blueprints
{
	internal class StageBlueprintData
	{
		public StageBlueprintData(string blueprintId, int version, string thumbnailUrl = null)
		{
			this.BlueprintId = blueprintId;
			this.Version = version;
			this.ThumnailUrl = thumbnailUrl;
		}

		public string BlueprintId { get; private set; }

		public int Version { get; private set; }

		public string ThumnailUrl { get; private set; }
	}
}
