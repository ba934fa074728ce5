using System;
using System.Linq;
using Microsoft.Xna.Framework;
using GameStateManagement;

namespace Fly
{
    /// <summary>
    /// Creates screens from their types.
    /// </summary>
    public class ScreenFactory : IScreenFactory
    {
        /// <summary>
        /// screenType needs a public parameterless constructor. A type that is not a GameScreen
        /// yields null.
        /// </summary>
        public GameScreen CreateScreen(Type screenType)
        {
            // All we need to do is create new instances.
            return Activator.CreateInstance(screenType) as GameScreen;
        }
    }
}
