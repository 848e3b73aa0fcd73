using System;
using System.Text;

namespace LoadConfig
{
    /// <summary>
    /// One line of config.sys: "<line number>:<value in base64>". Save_config makes the line,
    /// unlock_config reads the value back.
    /// </summary>
    public class Load_Config
    {
        public string Save_config(string value, string lineNo)
        {
            return lineNo + ":" + Convert.ToBase64String(Encoding.UTF8.GetBytes(value ?? ""));
        }

        public string unlock_config(string line)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(line.Substring(line.IndexOf(':') + 1).Trim()));
        }
    }
}
