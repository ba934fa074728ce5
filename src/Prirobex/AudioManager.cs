#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;
#endregion

namespace Prirobex
{
    /// <summary>
    /// Plays the game's sound cues and music as far as the settings allow. As a game component it
    /// stops the music as soon as music is turned off.
    /// </summary>
    public class AudioManager : GameComponent
    {
        #region Fields

        const string SoundFolder = "Sounds/";

        static AudioManager instance;

        #endregion

        #region Initialization

        AudioManager(Game game)
            : base(game)
        {
        }

        public static void Initialize(Game game)
        {
            instance = new AudioManager(game);
            game.Components.Add(instance);
        }

        #endregion

        #region Sound

        /// <summary>
        /// Plays the sound effect of that name while sound is on.
        /// </summary>
        public static void PlayCue(string name)
        {
            if (!Global.Settings.IsSoundEnabled)
                return;

            instance.Game.Content.Load<SoundEffect>(SoundFolder + name).Play();
        }

        #endregion

        #region Music

        public static Song LoadSong(string name)
        {
            return instance.Game.Content.Load<Song>(SoundFolder + name);
        }

        /// <summary>
        /// Whether a song is playing or paused.
        /// </summary>
        public static bool IsSongPlaying
        {
            get { return MediaPlayer.State != MediaState.Stopped; }
        }

        /// <summary>
        /// Plays the song while music is on.
        /// </summary>
        public static void PlayMusic(Song song, bool loop)
        {
            if (!Global.Settings.IsMusicEnabled)
                return;

            MediaPlayer.IsRepeating = loop;
            MediaPlayer.Play(song);
        }

        public static void PauseMusic()
        {
            if (MediaPlayer.State == MediaState.Playing)
                MediaPlayer.Pause();
        }

        public static void ResumeMusic()
        {
            if (MediaPlayer.State == MediaState.Paused)
                MediaPlayer.Resume();
        }

        /// <summary>
        /// Stops the music at once, or lets the song play to its end.
        /// </summary>
        public static void StopMusic(bool immediate)
        {
            if (immediate)
                MediaPlayer.Stop();
            else
                MediaPlayer.IsRepeating = false;
        }

        /// <summary>
        /// Stops what plays once music is turned off.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            if (!Global.Settings.IsMusicEnabled && IsSongPlaying)
                StopMusic(true);
        }

        #endregion
    }
}
