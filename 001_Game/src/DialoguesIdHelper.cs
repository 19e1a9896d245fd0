/*
 * Maps a challenge definition to the text id used to find its dialogue, and can format that id
 * into a caller-supplied pattern. Stage challenges use a fixed stage-to-id table, sequence
 * challenges index into a list built once during static initialization, random and shiny
 * challenges get fixed ids, and anything else falls back to its blueprint id. Building that list
 * calls the feature service through two feature-gated removals, so the service must be reachable
 * when the class is first used.
 */
using System.Collections.Generic;

using Game.Facades;
using Game.GameData;
using Game.Utils;
using Game.Data.Challenge;

public class DialoguesIdHelper {
	private static Dictionary<string,string> stagesTextIds = new Dictionary<string, string>() 
	{
		{ "desert-stage2", "tuto_corgi" },
		{ "desert-stage3", "tuto_unicorn_1" }
	};

	private static List<string> initialsModelsTextIds = InitializeModelsTextIds();

	private static List<string> InitializeModelsTextIds(){
		var textIds = new List<string>() { "tuto_screeny", "tuto_ducky"};

		textIds = RemoveColorsDialogue(textIds);
		textIds = RemoveFaultyModelDialogue(textIds);	

		return textIds;	
	}

	private static List<string> RemoveFaultyModelDialogue( List<string> dialogueIds){
		return RemoveDialogue(dialogueIds, "tuto_delete", "disableGlitchVoxels");
	}

	private static List<string> RemoveColorsDialogue( List<string> dialogueIds){
		return RemoveDialogue(dialogueIds, "tuto_colors", "colorlessModels");	
	}

	/// <summary>
	/// Removes textId from the list in place when the named feature is enabled and returns the same
	/// list, so the calls can be chained; an id not in the list leaves it unchanged.
	/// </summary>
	private static List<string> RemoveDialogue(List<string> dialogueIds, string textId, string feature){
		if (AbstractFacade<FeatureService>.Instance.IsFeatureEnable(feature)){
			dialogueIds.Remove(textId);
		}

		return dialogueIds;
	}

	public static string GetFormattedTextId(
		ChallengeDefinition challenge,
		string dialogueIdFormat)
	{
		// dialogueIdFormat needs a {0} placeholder for the id: for example, "tid_{0}_intro" with a
		// shiny challenge gives "tid_megamodel_intro".
		return string.Format(dialogueIdFormat, GetChallengeTextId(challenge));
	}

	public static string GetChallengeTextId(ChallengeDefinition challenge)
	{
		if (challenge is StageChallengeDefinition)
		{
			var stageId = (challenge as StageChallengeDefinition).Stage.Id;
			string textId;

			// A stage missing from the table skips the other branches and falls through to the
			// blueprint id at the end.
			if (stagesTextIds.TryGetValue(stageId, out textId))
	            return textId;
		}
		else if (challenge is SequenceChallengeDefinition)
		{
			var idx = (challenge as SequenceChallengeDefinition).Index;
            // Index 0 yields "tuto_screeny" and index 1 yields "tuto_ducky"; any index outside the
            // list makes the indexer throw.
            return initialsModelsTextIds[idx];
		}
		else if (challenge is RandomChallengeDefinition)
		{
			return "random";
		}
		else if (challenge is ShinyChallengeDefinition)
		{
			return "megamodel";
		}
		
		return challenge.BlueprintId;
	}
}
