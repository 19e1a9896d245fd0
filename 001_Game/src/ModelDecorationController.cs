/*
 * Shows a blueprint's rendered texture as a sprite on a clickable map decoration. Initialize
 * caches the child sprite renderer and starts a coroutine chain that fetches the blueprint
 * definition first and only then the texture, because sizing the sprite needs the definition's
 * dimensions. A failure at either step logs an error and leaves the sprite unchanged.
 */
using Game.Blueprints;
using Game.GameData;
using Game.Utils;
using System.Collections;
using UnityEngine;

public class ModelDecorationController : ClickeableGameObject{
	
	SpriteRenderer modelSprite;
	Vector3 modelStartSize;

	Animator animator;

	string blueprintId;
	int blueprintVersion;
	BlueprintDefinition bpDefinition;

	public void Initialize(string blueprintId, int blueprintVersion){

		this.blueprintId = blueprintId;
		this.blueprintVersion = blueprintVersion;
		//Component references
		modelSprite = transform.Find("modelParent").Find("model").GetComponent<SpriteRenderer>();
		modelStartSize = Vector3.one * 1f;
		animator = GetComponent<Animator>();
		StartCoroutine(LoadBlueprint(blueprintId, blueprintVersion));
	}

	IEnumerator LoadBlueprint(string blueprintId, int blueprintVersion){

		AsyncResult<BlueprintDefinition> getBlueprint = BlueprintsManager.Instance.GetBlueprintDefinition(blueprintId, blueprintVersion);
		yield return getBlueprint;
		if (getBlueprint.Success)
		{

			bpDefinition = getBlueprint.Data;
			StartCoroutine(LoadTexture(blueprintId, blueprintVersion));
		}
		else {
			Debug.LogErrorFormat("Error getting blueprint {0}: {1} - {2}", blueprintId, getBlueprint.ErrorCode, getBlueprint.ErrorMessage);
		}
	}

	IEnumerator LoadTexture(string blueprintId, int blueprintVersion, bool showAnim = false){
		AsyncResult<Texture2D> getTexture = BlueprintsManager.Instance.GetBlueprintTexture(blueprintId, blueprintVersion);
		yield return getTexture;
		if (getTexture.Success)
		{
			//Set the texture
			Texture2D tex = getTexture.Data;
			if (modelSprite != null)
			{
				// Lowers the pivot by 0.01 per unit of blueprint Height, so a Height of 10 gives a
				// pivot Y of 0.4.
				modelSprite.sprite = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), Vector2.one * 0.5f- new Vector2(0f, 0.001f * 10f * bpDefinition.Height));
				// Normalizes the sprite to a 256-pixel width and then scales it by the largest
				// dimension divided by 10, capped at 2. For example, a 512-wide texture with a
				// largest dimension of 15 gives 0.5 × 1.5 = 0.75.
				modelSprite.transform.localScale = modelStartSize * (256f / modelSprite.sprite.texture.width);
				
				int maxSize = Mathf.Max(bpDefinition.Width, Mathf.Max(bpDefinition.Height, bpDefinition.Depth));
				modelSprite.transform.localScale = modelSprite.transform.localScale * Mathf.Min(2f, ((float)maxSize) / 10f);
			}
		}
		else
		{
			Debug.LogErrorFormat("Error getting blueprint texture {0}: {1} - {2}", blueprintId, getTexture.ErrorCode, getTexture.ErrorMessage);
		}
	}
}
