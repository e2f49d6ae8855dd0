/*
 * Appends log text to a single file in LocalStorage's folder. The level methods pass the message
 * through Log, which writes only when writeToFile is true. LogException formats a block describing
 * the exception, and any failure while building or writing that block is swallowed. Text is
 * appended exactly as given, with no separator added.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Storm.Tray.Helpers
{
    public class LogHelper
    {
        public static void LogInfo(LogKey key, string message, bool writeToFile = true)
        {
            Log(key, LogType.Info, message, writeToFile);
        }
        public static void LogWarning(LogKey key, string message, bool writeToFile = true)
        {
            Log(key, LogType.Warning, message, writeToFile);
        }
        public static void LogError(LogKey key, string message, bool writeToFile = true)
        {
            Log(key, LogType.Error, message, writeToFile);
        }
        public static void Log(LogKey key, LogType logType, string message, bool writeToFile = true)
        {
            if (writeToFile)
            {
                WriteLog(message);
            }
        }
        public static void LogException<IException>(IException ex, bool writeToFile = true) where IException : Exception
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                // Each field falls back to N/A when null; StackTrace, for example, is null for an
                // exception that was never thrown.
                sb.AppendFormat("\r\nException   : {0}", ex.Message ?? "N/A");
                sb.AppendFormat("\r\nSource      : {0}", ex.Source ?? "N/A");
                sb.AppendFormat("\r\nStackTrace  : {0}", ex.StackTrace ?? "N/A");
                // hh combined with tt gives a 12-hour clock with an AM/PM marker.
                sb.AppendFormat("\r\nDate        : {0}", DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss.fff tt"));
                sb.AppendFormat("\r\n-------------------------------------------------------------------------\r\n");
                if (writeToFile) WriteLog(sb.ToString());
            }
            catch (Exception)
            {
                //ignored
            }
        }
        public static void WriteLog(string message)
        {
            // AppendAllText creates the file when needed but not its folder, so the folder must
            // already exist; LocalStorage's file helpers create it.
            File.AppendAllText(Path.Combine(LocalStorage.AppDataPath, "error.service.txt"), message);
        }
    }
    internal class LogKeyConst
    {
        /// <summary>
        /// Text name for each of the three LogKey values.
        /// </summary>
        public Dictionary<LogKey, string> Keys = new Dictionary<LogKey, string>
        {
            { LogKey.Empty, "Empty"},
            { LogKey.System, "System"},
            { LogKey.Notification, "Notification"}
        };
    }
}
