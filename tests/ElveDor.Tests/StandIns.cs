using System;
using System.Data.SqlClient;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ElveDor.Tests
{
    /// <summary>
    /// The stand-ins that tests/run.sh starts: the SQL Server stand-in on 127.0.0.1:1433 and the web stand-in
    /// on 127.0.0.1:18088 (stand-ins.config beside the tests points the program's settings at it).
    /// </summary>
    public static class StandIns
    {
        public const string Server = "127.0.0.1";

        static StandIns()
        {
            // The program's background work (CapNhat, timers) may still run when the runner ends; Mono aborts those
            // threads at exit and the code's catch blocks then open message boxes that no one closes. End here instead.
            AppDomain.CurrentDomain.ProcessExit += (s, e) => _exit(Environment.ExitCode);
        }

        [System.Runtime.InteropServices.DllImport("libc")]
        static extern void _exit(int status);

        public static string ConnectionString(string database)
        {
            return $"Data Source={Server};Initial Catalog={database};User ID=sa;Password=sa;";
        }

        /// <summary>
        /// A new database made from src/Database/ElveDor.sql, with config.sys pointing at it in a new working folder
        /// that becomes the current directory (the program reads config.sys, Temp_XML and its data files from there).
        /// </summary>
        public static string NewDatabase()
        {
            // Forms an earlier test left open keep their timers (and the main form's checking loop) running.
            foreach (System.Windows.Forms.Form form in System.Linq.Enumerable.ToList(System.Linq.Enumerable.Cast<System.Windows.Forms.Form>(System.Windows.Forms.Application.OpenForms)))
                form.Dispose();
            string name = "T" + Guid.NewGuid().ToString("N").Substring(0, 12);
            using (var conn = new SqlConnection(ConnectionString("master")))
            {
                conn.Open();
                new SqlCommand("CREATE DATABASE " + name, conn).ExecuteNonQuery();
            }
            string cs = ConnectionString(name);
            using (var conn = new SqlConnection(cs))
            {
                conn.Open();
                new SqlCommand(File.ReadAllText(Path.Combine(TestFolder, "ElveDor.sql")), conn).ExecuteNonQuery();
            }
            UseWorkingFolder(name);
            return cs;
        }

        /// <summary>A new empty working folder with config.sys for the database, made the current directory.</summary>
        public static void UseWorkingFolder(string database)
        {
            string dir = Path.Combine(Path.GetTempPath(), "elvedor_" + database);
            Directory.CreateDirectory(dir);
            Environment.CurrentDirectory = dir;
            var config = new LoadConfig.Load_Config();
            File.WriteAllLines("config.sys", new[] {
                config.Save_config(Server, "1"), config.Save_config("sa", "2"),
                config.Save_config("sa", "3"), config.Save_config(database, "4") });
        }

        /// <summary>
        /// Moves the working folder to the program's start folder (the main form writes Temp_XML there and reads it
        /// back relative to the current directory, which the program's Main makes the same folder), with the data
        /// files that CapNhat downloads from the update server (the web stand-in's UPDATE folder).
        /// </summary>
        public static void UseStartupFolder()
        {
            string dir = System.Windows.Forms.Application.StartupPath;
            File.Copy("config.sys", Path.Combine(dir, "config.sys"), true);
            foreach (string file in Directory.GetFiles(Path.Combine(TestFolder, "UPDATE"), "*.xml"))
                File.Copy(file, Path.Combine(dir, Path.GetFileName(file)), true);
            Environment.CurrentDirectory = dir;
        }

        public static string TestFolder
        {
            get { return Path.GetDirectoryName(typeof(StandIns).Assembly.Location); }
        }
    }
}
