namespace LeMangeurDEnfants.Core
{
    /// <summary>
    /// Node kinds: a turn at a trigger point, or a wait.
    /// </summary>
    public enum NavigationNodeType
    {
        Trigger,
        Wait
    }
}
