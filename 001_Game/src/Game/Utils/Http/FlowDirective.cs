namespace Game.Utils.Http
{
    /// <summary>
    /// Lists two directives for the Http utilities: Retry and Abort.
    /// </summary>
    public enum FlowDirective
    {
        Retry,
        Abort
    }
}
