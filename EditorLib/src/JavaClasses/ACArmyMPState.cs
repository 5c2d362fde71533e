namespace Editor.JavaClasses {

/// <summary>
/// Summary description for ACArmyMPState.
/// </summary>
public enum ACArmyMPState
{
    /// <summary>
    /// Tells a playable army apart from a static one.
    /// </summary>
    playable_army,
    static_army
}

}
