/*
 * A normal usher that always uses the unturned 15x15 platform prefab, whatever the blueprint's
 * width and depth.
 */
using UnityEngine;
using Game.GameData;
using Game.Facades;

namespace Game.Logic.Gameplay.Constructor
{
	public class ShinyModelsUsher : NormalModelsUsher
	{
		public ShinyModelsUsher()
		{
			
		}

		protected override void InitPlatform(Transform container, string platformTextureName)
		{
			CreatePlatform(container, "plataforma15x15", Resources.Load<Texture>(platformTextureName));
		}
	}
}
