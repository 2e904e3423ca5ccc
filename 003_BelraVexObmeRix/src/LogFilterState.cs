/*
 * Holds the per-analyzer level selection used to filter the analysis log and turns it into a
 * row-filter expression. The dictionary maps each analyzer type to the levels to show. The
 * constructor keeps the caller's dictionary instead of copying it, so later changes the caller
 * makes show up here.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using BelraVex.ObmeRix.CommonTypes;

namespace BelraVex.ObmeRix
{
    public sealed class LogFilterState
    {
        private const string outputFilterSet = "Output log filter enabled";
        private const string outputFilterNotSet = "No filters specified";

        /// <summary>
        /// Gets value of FilteringOptions
        /// </summary>
        private readonly SerializableDictionary<AnalyzerType, System.Collections.Generic.List<uint>> _filteringOptions = new SerializableDictionary<AnalyzerType, List<uint>>();

        public LogFilterState(SerializableDictionary<AnalyzerType, System.Collections.Generic.List<uint>> filteringOptions)
        {
            _filteringOptions = filteringOptions;
        }

        /// <summary>
        /// Gets value of FilteringOptions
        /// </summary>
        public SerializableDictionary<AnalyzerType, System.Collections.Generic.List<uint>> FilteringOptions
        {
            get { return _filteringOptions; }
        }

        public override String ToString()
        {
            // The label depends only on whether any analyzer key is present, not on how many
            // levels are listed.
            if (_filteringOptions.Keys.Count > 0)
            {
                return outputFilterSet;
            }

            return outputFilterNotSet;
        }

        /// <summary>
        /// Builds an OR of one clause per analyzer, each joining the analyzer number by AND to an
        /// OR of its levels. Example: {1: [1, 2], 3: [1]} gives (Analyzer = '1' AND (Level = '1' OR
        /// Level = '2')) OR (Analyzer = '3' AND (Level = '1')). An empty dictionary gives an empty
        /// string.
        /// </summary>
        public string CreateTableFilter()
        {
            string s = string.Empty;

            foreach (var par in _filteringOptions)
            {
                if (!string.IsNullOrEmpty(s))
                {
                    s = s + " OR ";
                }

                s = s + "(Analyzer = '" + (int)par.Key + "' AND (";
                int count = 0;
                foreach (var itemLevel in par.Value)
                {
                    int level = (int)itemLevel;

                    if (count > 0)
                    {
                        s = s + " OR ";
                    }

                    s = s + "Level = '" + level + "'";
                    count++;
                }

                if (count == 0)
                {
                    s = s + "False";
                }

                s = s + "))";
            }

            return s;
        }
    }
}
