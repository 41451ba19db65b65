/// <summary>
/// Hands out increasing integer IDs from 0, shared across all callers.
/// </summary>
public static class EnemyIDs
{
    private static int next = 0;

    public static int GetNext()
    {
        return next++;
    }
}
