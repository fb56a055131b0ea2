namespace LeMangeurDEnfants.Core
{
    /// <summary>
    /// Node kinds; NavigationNode shown here does not carry one.
    /// </summary>
    public enum NavigationNodeType
    {
        Trigger,
        Wait
    }
}
