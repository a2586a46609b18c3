/// <summary>
/// Callbacks of the game's own events (purchases, ads, external pages).
/// </summary>
public delegate void GameEvent();

public delegate void GameEvent<T>(T arg);

public static class GameEventExtensions
{
    /// <summary>
    /// Calls the event only when it has handlers, so a null event is safe to call.
    /// </summary>
    public static void SafeCall(this GameEvent gameEvent)
    {
        if (gameEvent != null)
            gameEvent();
    }

    public static void SafeCall<T>(this GameEvent<T> gameEvent, T arg)
    {
        if (gameEvent != null)
            gameEvent(arg);
    }
}
