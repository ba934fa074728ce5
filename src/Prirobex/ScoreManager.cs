/*
 * Stores the local high-score table as XML in one isolated-storage file. Loading falls back to an
 * empty table when there is no file, and saving overwrites the whole file; HighScoreData.AddScore
 * saves through here after each new entry. Each call opens and disposes its own store, so no
 * handle is held between calls.
 */
using System.IO;
using System.IO.IsolatedStorage;
using System.Xml.Serialization;

namespace Prirobex
{
    /// <summary>
    /// Keeps the local high-score table in isolated storage.
    /// </summary>
    public static class ScoreManager
    {
        const string FileName = "HighScores.xml";

        /// <summary>
        /// One serializer is built once for HighScoreData and reused by every load and save.
        /// </summary>
        static readonly XmlSerializer serializer = new XmlSerializer(typeof(HighScoreData));

        public static bool IsFileCreated
        {
            get
            {
                using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
                    return storage.FileExists(FileName);
            }
        }

        /// <summary>
        /// Saves and returns an empty table.
        /// </summary>
        public static HighScoreData CreateHighScores()
        {
            HighScoreData data = new HighScoreData();
            // Saving at once makes IsFileCreated true afterwards.
            SaveHighScores(data);
            return data;
        }

        /// <summary>
        /// The saved table, or an empty one when none is saved.
        /// </summary>
        public static HighScoreData LoadHighScores()
        {
            using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // Returns an empty table without writing it, unlike CreateHighScores.
                if (!storage.FileExists(FileName))
                    return new HighScoreData();

                using (Stream stream = storage.OpenFile(FileName, FileMode.Open))
                    return (HighScoreData)serializer.Deserialize(stream);
            }
        }

        public static void SaveHighScores(HighScoreData data)
        {
            using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
            using (Stream stream = storage.CreateFile(FileName))
                serializer.Serialize(stream, data);
        }

        public static void DeleteHighScores()
        {
            using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // Checks first, so deleting when nothing is saved does nothing.
                if (storage.FileExists(FileName))
                    storage.DeleteFile(FileName);
            }
        }
    }
}
