/*
 * Cheat that reports a stage as completed through the commands manager. It uses the stage's
 * third-grade time as the seconds and a built count one higher than the current one, then calls
 * onCompleted on success.
 */
using System;
using Game.Data.Challenge;
using Game.PlayerData;
using Game.Utils;

public partial class CheatTool
{
    public void CompleteStage(Stage stage, Action onCompleted)
    {
        // Falls back to 1 second when the stage has no grades.
        int seconds = stage.Grades != null ? stage.Grades.ThirdGrade : 1;
        var completedData = new StageCompletedData(stage.Id, seconds, 0, 0, 0, 0, stage.Stats.BuiltCount + 1);
        GameInstances.commandsManager.CompleteStage(completedData, response =>
        {
            if (onCompleted != null)
            {
                onCompleted();
            }
        }, OnCheatFailed);
    }
}
