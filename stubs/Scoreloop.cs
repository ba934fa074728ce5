// Stand-in for the Scoreloop online score service, which can't be reached here. It keeps its users
// and scores in memory for the run of the program. Its answers wait until Update hands them on,
// as replies from the network would.
using System;
using System.Collections.Generic;
using System.Linq;
using Scoreloop.CoreSocial.API.Model;

namespace Scoreloop.CoreSocial.API.Model
{
    public class User
    {
        public string Login { get; internal set; }
        public string Email { get; internal set; }
    }

    public class Session
    {
        public User User { get; internal set; }
    }

    public class Score
    {
        internal string Game;
        public User User { get; internal set; }
        public double Result { get; internal set; }
        public int Level { get; internal set; }
        public DateTime Time { get; internal set; }
    }
}

namespace Scoreloop.CoreSocial.API
{
    /// <summary>
    /// One game's connection to the service.
    /// </summary>
    public class ScoreloopClient
    {
        internal static readonly List<User> Users = new List<User>();
        internal static readonly List<Score> Scores = new List<Score>();

        readonly string game;
        readonly Queue<Action> answers = new Queue<Action>();

        public Session Session { get; private set; }

        public ScoreloopClient(string gameId, string gameSecret, string currency)
        {
            game = gameId + "/" + gameSecret;
        }

        /// <summary>
        /// Signs in, as a new user the first time.
        /// </summary>
        public void Authenticate(Action<Session> done)
        {
            lock (Users)
            {
                if (Session == null)
                {
                    User user = new User { Login = "Player" + (Users.Count + 1), Email = "" };
                    Users.Add(user);
                    Session = new Session { User = user };
                }
            }
            Answer(() => done(Session));
        }

        /// <summary>
        /// Stores the score for the signed-in user; null when nobody is signed in.
        /// </summary>
        public void SubmitScore(double result, int level, Action<Score> done)
        {
            Score score = null;
            if (Session != null)
            {
                score = new Score { Game = game, User = Session.User, Result = result, Level = level, Time = DateTime.Now };
                lock (Users)
                    Scores.Add(score);
            }
            Answer(() => done(score));
        }

        /// <summary>
        /// Changes the signed-in user's login and email; null when nobody is signed in, or the
        /// login is empty or another user's.
        /// </summary>
        public void UpdateUser(string login, string email, Action<User> done)
        {
            User user = null;
            lock (Users)
            {
                if (Session != null && !string.IsNullOrEmpty(login) && !Users.Any(u => u != Session.User && u.Login == login))
                {
                    user = Session.User;
                    user.Login = login;
                    user.Email = email;
                }
            }
            Answer(() => done(user));
        }

        /// <summary>
        /// This game's scores made since the given time, best first.
        /// </summary>
        public void LoadScores(DateTime since, Action<List<Score>> done)
        {
            List<Score> board;
            lock (Users)
                board = Scores.Where(s => s.Game == game && s.Time >= since).OrderByDescending(s => s.Result).ToList();
            Answer(() => done(board));
        }

        /// <summary>
        /// Hands on the answers that have arrived.
        /// </summary>
        public void Update()
        {
            while (true)
            {
                Action answer;
                lock (answers)
                {
                    if (answers.Count == 0)
                        return;
                    answer = answers.Dequeue();
                }
                answer();
            }
        }

        void Answer(Action answer)
        {
            lock (answers)
                answers.Enqueue(answer);
        }
    }
}
