/*
 * Each level method puts its tag and ": " in front of the text and passes the result to a new
 * SaveLogger, created on every call at the application's base directory.
 */
using System;

namespace ObsaVio
{
    /// <summary>Writes HamDungChung's messages to the error log through SaveLogger.</summary>
    public static class Log
    {
        public static void Info(string text) { Save("INFO", text); }

        public static void Warning(string text) { Save("WARNING", text); }

        public static void Error(string text) { Save("ERROR", text); }

        private static void Save(string level, string text)
        {
            new SaveLogger(AppDomain.CurrentDomain.BaseDirectory, "HamDungChung").SaveLoiPhanMem(level + ": " + text, null, "HamDungChung");
        }
    }
}
