/*
 * Static details of the game, filled in by the derived game's InitGameInformation during
 * construction and read later for the window title, ad showing and the Scoreloop client.
 */
using System;

namespace Prirobex
{
    /// <summary>
    /// The game's details, set by InitGameInformation.
    /// </summary>
    public static class GameInformation
    {
        public static bool IsFreeVersion;
        public static string AdDuplexID;
        public static string GameName;
        public static string PubcenterID;
        public static string ScoreloopCurrency;
        public static string ScoreloopID;
        public static string ScoreloopSecret;
        public static Version Version;
    }
}
