/// <summary>
/// Counts as completed once any dependency is, or always when it has none.
/// </summary>
public class LevelNodeEmpty : LevelNode
{
    public override bool IsCompleted()
    {
        return AnyDependencyIsCompleted();
    }
}
