/*
 * Writes an exception's text to one isolated-storage file so the next start can show it in a
 * message box and then delete it. CreateFile replaces any earlier file, so only the latest report
 * is kept.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;

namespace Prirobex
{
    /// <summary>
    /// Keeps the report of a crash until the next start shows it.
    /// </summary>
    public static class LittleWatson
    {
        const string FileName = "LittleWatson.txt";

        public static void ReportException(Exception ex, string extra)
        {
            using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
            using (StreamWriter writer = new StreamWriter(storage.CreateFile(FileName)))
            {
                // The extra text goes first, above the exception's message and stack trace.
                writer.WriteLine(extra);
                writer.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Shows the saved report once, then removes it.
        /// </summary>
        public static void CheckForPreviousException()
        {
            string report;
            using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (!storage.FileExists(FileName))
                    return;

                using (StreamReader reader = new StreamReader(storage.OpenFile(FileName, FileMode.Open)))
                    report = reader.ReadToEnd();
                // Deleting the file before the dialog means a report appears at most once.
                storage.DeleteFile(FileName);
            }

            // Blocks until the player taps OK.
            GuideHelper.ShowOKAlertMessageBox("A problem occurred the last time you ran this game", report);
        }
    }
}
