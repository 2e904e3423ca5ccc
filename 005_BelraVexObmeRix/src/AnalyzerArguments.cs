/*
 * Holds the command-line options that the CommandLine library parses into this object. It also
 * builds the usage text with the internal pipe and benchmark options left out.
 */
using CommandLine;
using CommandLine.Text;
using System;
using System.CodeDom.Compiler;
using System.Linq;
using System.Text;

namespace BelraVex.ObmeRix
{
    public class AnalyzerArguments
    {
        private const string internalHelpText = "Internal infrastracture use only.";

        [Option('t', "target", HelpText = "Solution (.sln) or project (.csproj) path to run analysis on.")]
        public string FilePath { get; set; }

        [Option('o', "output", HelpText = "Path to output file.")]
        public string PlogPath { get; set; }

        [Option('p', "platform", HelpText = "Project's build platform to analyze.")]
        public string Platform { get; set; }

        [Option('c', "configuration", HelpText = "Project's build configuration to analyze.")]
        public string Configuration { get; set; }

        [Option('s', "settings", HelpText = "Path to EVBENOR-Studio settings file.")]
        public string SettingsPath { get; set; }

        [Option('r', "progress", DefaultValue = false, HelpText = "View analysis progress in console.")]
        public bool Progress { get; set; }

        [Option("pipe", HelpText = internalHelpText)]
        public string PipeName { get; set; }

        [Option("benchmark", HelpText = internalHelpText)]
        public bool Benchmark { get; set; }

        /// <summary>
        /// The HelpOption attribute makes the parser use this for its help text, and EntryPoint
        /// appends the same text to its argument error messages.
        /// </summary>
        [HelpOption()]
        public string GetUsage()
        {
            var result = new StringBuilder();
            string[] helpText = ((string)CommandLine.Text.HelpText.AutoBuild(this)).Split('\n');
            for (int i = 0; i < helpText.Length; i++)
            {
                // A line holding the internal help text is dropped along with the line after it,
                // because this i++ and the loop's own increment skip two lines. For the lines a,
                // "--pipe … Internal…", b, c only a and c are kept.
                if (helpText[i].Contains(internalHelpText))
                {
                    i++; //skip the following line as well
                    continue;
                }
                
                // TrimEnd also removes the '\r' left behind by splitting on '\n' when the help
                // text uses "\r\n" line endings.
                result.AppendLine(helpText[i].TrimEnd());
            }

            return result.ToString();
        }
    }
}
