/*
 * Base for a group of cheat buttons. The constructor fetches the CheatTool and CheatUI singletons
 * and lets the subclass add its buttons. Finish or Destroy later clear the whole Group from
 * CheatUI.
 */
using System;
using Garvotor.Utils;

public abstract class CheatHelper
{
    protected CheatTool cheatTool;
    protected CheatUI cheatUI;

    protected abstract string Group { get; }

    protected abstract void AddCheatButtons();

    public CheatHelper()
    {
        cheatTool = CheatTool.Instance;
        cheatUI = MonoBehaviourSingleton<CheatUI>.Instance;
        // This call runs inside the base constructor, so the subclass override executes before the
        // subclass's own constructor body has assigned its fields.
        AddCheatButtons();
    }

    public void Finish()
    {
        RemoveCheatButtons();
    }

    public void Destroy()
    {
        RemoveCheatButtons();
    }

    protected void AddButton(string name, Action onPress, string group)
    {
        cheatUI.AddButton(name, onPress, group);
    }

    protected void RemoveButton(string name, string group)
    {
        cheatUI.RemoveButton(name, group);
    }

    protected virtual void RemoveCheatButtons()
    {
        cheatUI.RemoveGroup(Group);
    }

    void OnCloseUI()
    {
        cheatUI.Enabled = false;
    }
}
