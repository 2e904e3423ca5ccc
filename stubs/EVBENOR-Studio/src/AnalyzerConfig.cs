/*
 * Part of the EVBENOR-Studio.exe stand-in (the C++ analyzer): the .cfg file that
 * ProcessingEngine.GenerateAnalyzerCommandLineAndCfgFile and CLMonitor write, one "key = value" a
 * line (spaces around '=' optional, the value may hold '='), in the system code page
 * (Encoding.Default, as they write it). A key may come several times (exclude-path).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace BelraVex.ObmeRix.CppAnalyzer
{
    class AnalyzerConfig
    {
        private readonly List<KeyValuePair<string, string>> entries = new List<KeyValuePair<string, string>>();

        public static AnalyzerConfig Read(string path)
        {
            AnalyzerConfig config = new AnalyzerConfig();
            foreach (string line in File.ReadAllLines(path, Encoding.Default))
            {
                int separator = line.IndexOf('=');
                if (separator <= 0)
                    continue;
                config.entries.Add(new KeyValuePair<string, string>(line.Substring(0, separator).Trim().ToLowerInvariant(), line.Substring(separator + 1).Trim()));
            }
            return config;
        }

        /// <summary>The last value of the key, or null.</summary>
        public string Get(string key)
        {
            return GetAll(key).LastOrDefault();
        }

        public IEnumerable<string> GetAll(string key)
        {
            return entries.Where(e => e.Key == key).Select(e => e.Value);
        }

        public bool IsYes(string key)
        {
            string value = Get(key);
            return value != null && (value.Equals("yes", StringComparison.OrdinalIgnoreCase) || value.Equals("true", StringComparison.OrdinalIgnoreCase));
        }
    }
}
