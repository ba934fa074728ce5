using System;
using System.Collections.Generic;
using Scoreloop.CoreSocial.API;
using Scoreloop.CoreSocial.API.Model;

namespace Prirobex
{
    /// <summary>
    /// The game's link to Scoreloop's online scores. The service answers through the events,
    /// during Update.
    /// </summary>
    public static class ScoreloopManager
    {
        #region Types

        public enum LeaderboardTimeScopes
        {
            Today,
            Global,
        }

        public delegate void OnAuthenticatedHandler(Session session);
        public delegate void OnScoreSubmittedSuccessfullyHandler(int level, double score, bool isPendingScore);
        public delegate void OnScoreSubmissionFailed(int level, double score);
        public delegate void OnUserUpdatedHandler(User user);

        #endregion

        #region Fields

        static ScoreloopClient client;

        public static event OnAuthenticatedHandler Authenticated;
        public static event OnScoreSubmittedSuccessfullyHandler ScoreSubmittedSuccessfully;
        public static event OnScoreSubmissionFailed ScoreSubmissionFailed;
        public static event OnUserUpdatedHandler UserUpdated;

        /// <summary>
        /// The signed-in user, or null.
        /// </summary>
        public static User User { get; set; }

        /// <summary>
        /// Set once the last UpdateProfileLogin has gone through.
        /// </summary>
        public static bool AccountUpdated { get; private set; }

        /// <summary>
        /// Scores to submit again once signed in.
        /// </summary>
        public static List<int> PendingScores { get; set; }

        static ScoreloopClient Client
        {
            get
            {
                if (client == null)
                    client = new ScoreloopClient(GameInformation.ScoreloopID, GameInformation.ScoreloopSecret, GameInformation.ScoreloopCurrency);
                return client;
            }
        }

        #endregion

        static ScoreloopManager()
        {
            PendingScores = new List<int>();
        }

        #region Public Methods

        /// <summary>
        /// Signs in when the network is up; Authenticated follows.
        /// </summary>
        public static void Initialize()
        {
            if (!NetworkManager.Instance.IsNetworkAvailable)
                return;

            Client.Authenticate(session =>
            {
                User = session.User;
                if (Authenticated != null)
                    Authenticated(session);
            });
        }

        /// <summary>
        /// Submits the signed-in user's score. Without a network it fails at once.
        /// </summary>
        public static void SubmitScore(int score, int level, bool isPendingScore)
        {
            if (!NetworkManager.Instance.IsNetworkAvailable)
            {
                OnSubmitted(null, level, score, isPendingScore);
                return;
            }

            Client.SubmitScore(score, level, result => OnSubmitted(result, level, score, isPendingScore));
        }

        static void OnSubmitted(Score result, int level, int score, bool isPendingScore)
        {
            if (result != null)
            {
                if (ScoreSubmittedSuccessfully != null)
                    ScoreSubmittedSuccessfully(level, score, isPendingScore);
            }
            else if (ScoreSubmissionFailed != null)
            {
                ScoreSubmissionFailed(level, score);
            }
        }

        /// <summary>
        /// Changes the user's login and email; AccountUpdated and UserUpdated follow when it goes
        /// through.
        /// </summary>
        public static void UpdateProfileLogin(string login, string email)
        {
            AccountUpdated = false;
            if (!NetworkManager.Instance.IsNetworkAvailable)
                return;

            Client.UpdateUser(login, email, user =>
            {
                if (user == null)
                    return;
                User = user;
                AccountUpdated = true;
                if (UserUpdated != null)
                    UserUpdated(user);
            });
        }

        /// <summary>
        /// Loads the scope's leaderboard, best first, when the network is up.
        /// </summary>
        public static void LoadScores(LeaderboardTimeScopes scope, Action<List<Score>> loaded)
        {
            if (NetworkManager.Instance.IsNetworkAvailable)
                Client.LoadScores(scope == LeaderboardTimeScopes.Today ? DateTime.Today : DateTime.MinValue, loaded);
        }

        /// <summary>
        /// Hands on the service's answers; called every frame while online.
        /// </summary>
        public static void Update()
        {
            if (client != null)
                client.Update();
        }

        #endregion
    }
}
