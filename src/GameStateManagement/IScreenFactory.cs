using System;

namespace GameStateManagement
{
    /// <summary>
    /// Builds screens from their types when the ScreenManager restores them after tombstoning.
    /// </summary>
    public interface IScreenFactory
    {
        GameScreen CreateScreen(Type screenType);
    }
}
