/*
 * Keeps the music, sound and vibration switches in a small binary file. Save writes the three
 * booleans in a fixed order and Load reads them back in that same order; when no file exists, Load
 * leaves the field defaults in place.
 */
using System.IO;
using System.IO.IsolatedStorage;

namespace Prirobex
{
    /// <summary>
    /// The player's choices, kept in isolated storage.
    /// </summary>
    public class Settings
    {
        const string FileName = "Settings.dat";

        public bool IsMusicEnabled = true;
        public bool IsSoundEnabled = true;
        public bool IsVibrationEnabled = true;

        /// <summary>
        /// Reads the saved choices; without a saved file the defaults stay.
        /// </summary>
        public void Load()
        {
            using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (!storage.FileExists(FileName))
                    return;

                // Reading depends on the field order used in Save, so the two must change
                // together.
                using (BinaryReader reader = new BinaryReader(storage.OpenFile(FileName, FileMode.Open)))
                {
                    IsMusicEnabled = reader.ReadBoolean();
                    IsSoundEnabled = reader.ReadBoolean();
                    IsVibrationEnabled = reader.ReadBoolean();
                }
            }
        }

        public void Save()
        {
            // CreateFile replaces any earlier file, so each save writes all three values afresh.
            using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
            using (BinaryWriter writer = new BinaryWriter(storage.CreateFile(FileName)))
            {
                writer.Write(IsMusicEnabled);
                writer.Write(IsSoundEnabled);
                writer.Write(IsVibrationEnabled);
            }
        }
    }
}
