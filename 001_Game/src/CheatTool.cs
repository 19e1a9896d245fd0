/*
 * Lazily created singleton holding debug cheat switches. Each boolean switch is stored in
 * PlayerPrefs under the "CheatTool." prefix as 1 or 0, so it survives restarts, while free-form
 * texts live only in memory. Init clears the texts and, outside debug builds, resets every switch
 * to off and the mechanic to Normal. The cheat commands send their results and failures only to
 * logging callbacks.
 */
using System;
using System.Collections.Generic;
using Game.Api.Effects;
using Game.Logic.Gameplay.GameModes;
using Game.Utils;
using UnityEngine;

public partial class CheatTool
{
    private const string PREFS_PREFIX = "CheatTool.";
    private const int RANDOM_LEVEL_SECONDS = 60;

    private static CheatTool _instance;

    /// <summary>
    /// In-memory only: Init clears it, and unlike the flags nothing here is written to PlayerPrefs.
    /// </summary>
    private readonly Dictionary<string, string> _texts = new Dictionary<string, string>();

    public static CheatTool Instance
    {
        // Created on first access and reused by every later call.
        get { return _instance ?? (_instance = new CheatTool()); }
    }

    public bool AutoComplete
    {
        get { return GetFlag("AutoComplete"); }
        set { SetFlag("AutoComplete", value); }
    }

    /// <summary>
    /// The getter never yields null because it reads a stored flag; assigning null stores false,
    /// since only value == true stores 1.
    /// </summary>
    public bool? AutoTutorial
    {
        get { return GetFlag("AutoTutorial"); }
        set { SetFlag("AutoTutorial", value == true); }
    }

    public bool PlayRandoms
    {
        get { return GetFlag("PlayRandoms"); }
        set { SetFlag("PlayRandoms", value); }
    }

    public bool PlayStages
    {
        get { return GetFlag("PlayStages"); }
        set { SetFlag("PlayStages", value); }
    }

    public bool DebugColor
    {
        get { return GetFlag("DebugColor"); }
        set { SetFlag("DebugColor", value); }
    }

    public bool SkipCheckStates
    {
        get { return GetFlag("SkipCheckStates"); }
        set { SetFlag("SkipCheckStates", value); }
    }

    public GameMechanics GameMechanic
    {
        // Stored as the enum's int value; a missing key reads as Normal.
        get { return (GameMechanics) PlayerPrefs.GetInt(PREFS_PREFIX + "GameMechanic", (int) GameMechanics.Normal); }
        set { PlayerPrefs.SetInt(PREFS_PREFIX + "GameMechanic", (int) value); }
    }

    public string CustomBlueprintId
    {
        // Returns null until SetText has stored a "BlueprintId" text.
        get { return GetText("BlueprintId"); }
    }

    public void Init()
    {
        _texts.Clear();
        // In non-debug builds every persisted switch is reset, so none stays active.
        if (!Debug.isDebugBuild)
        {
            AutoComplete = false;
            AutoTutorial = false;
            PlayRandoms = false;
            PlayStages = false;
            DebugColor = false;
            SkipCheckStates = false;
            GameMechanic = GameMechanics.Normal;
        }
    }

    public string GetText(string name)
    {
        string text;
        // An unknown name returns null instead of throwing.
        return _texts.TryGetValue(name, out text) ? text : null;
    }

    public void SetText(string name, string text)
    {
        _texts[name] = text;
    }

    public void CompleteRandomLevel()
    {
        // Uses the fixed RANDOM_LEVEL_SECONDS (60) as the time; effects and failures are only
        // logged.
        GameInstances.commandsManager.CompleteChallenge(true, RANDOM_LEVEL_SECONDS, false, OnCheatEffects, OnCheatFailed);
    }

    private void OnCheatEffects(List<IEffect> effects)
    {
        // A null effect list is logged as 0 effects.
        Debug.LogFormat("Cheat completed with {0} effects", effects == null ? 0 : effects.Count);
    }

    private void OnCheatFailed(string code, string message)
    {
        Debug.LogWarningFormat("Cheat failed: {0} {1}", code, message);
    }

    private static bool GetFlag(string name)
    {
        // A missing key defaults to 0, and any stored value other than 1 reads as false.
        return PlayerPrefs.GetInt(PREFS_PREFIX + name, 0) == 1;
    }

    private static void SetFlag(string name, bool value)
    {
        PlayerPrefs.SetInt(PREFS_PREFIX + name, value ? 1 : 0);
    }
}
