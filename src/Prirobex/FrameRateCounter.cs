using System;

namespace Prirobex
{
    /// <summary>
    /// Counts the frames drawn each second.
    /// </summary>
    public class FrameRateCounter
    {
        TimeSpan elapsed;
        int frames;

        /// <summary>
        /// "FPS: N", the frames drawn in the last whole second.
        /// </summary>
        public string FramesPerSecond { get; private set; }

        public FrameRateCounter()
        {
            FramesPerSecond = "FPS: " + Global.FramesPerSecond;
        }

        public void OnUpdate(TimeSpan elapsedTime)
        {
            elapsed += elapsedTime;
            if (elapsed < TimeSpan.FromSeconds(1))
                return;

            elapsed -= TimeSpan.FromSeconds(1);
            FramesPerSecond = "FPS: " + frames;
            frames = 0;
        }

        public void OnDraw(TimeSpan elapsedTime)
        {
            frames++;
        }
    }
}
