/*
 * Result of blueprint generation: either a definition, or an error id and message. Success() is
 * true exactly when a definition is set.
 */
using Game.GameData;

public class GeneratedBlueprint
{
    public string ErrorId;
    public string ErrorMsg;
    public BlueprintDefinition BpDef;

    public GeneratedBlueprint()
    {
        ErrorId = string.Empty;
        ErrorMsg = string.Empty;
        BpDef = null;
    }

    public bool Success()
    {
        return (BpDef != null);
    }
}
