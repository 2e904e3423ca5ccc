/*
 * Prunes a list of analysis runs in place, using a filter that holds a date range and four level
 * flags per analyzer type. Filter walks the runs from the end and removes each run that falls
 * outside the range. In each kept run it drops analyzer groups whose flags are all off, removes
 * the disabled warning codes from the other groups, and then removes levels 1 to 3 whose flag is
 * off from each remaining code. The controller only reads the filter and the disabled-code
 * collection.
 */
namespace BelraVex.ObmeRix.Statistics {
    using System;
    using System.Collections.Generic;

    using CommonTypes;

    /// <summary>
    /// Stores the per-analyzer level flags and the date bounds that Filter applies. A new instance
    /// starts with every flag off, so it drops every group until flags are set.
    /// </summary>
    public sealed class StatFilterEntity {
        private readonly IDictionary<AnalyzerType, LevelEntity> _filterMap = new Dictionary<AnalyzerType, LevelEntity>();
        private readonly DateTime _minStamp;
        private readonly DateTime _maxStamp;

        public LevelEntity this[AnalyzerType analyzerType] {
            get { return _filterMap[analyzerType]; }
            set { _filterMap[analyzerType] = value; }
        }

        public DateTime MinStamp {
            get { return _minStamp; }
        }

        public DateTime MaxStamp {
            get { return _maxStamp; }
        }

        public StatFilterEntity(DateTime minStamp, DateTime maxStamp) {
            _minStamp = minStamp;
            _maxStamp = maxStamp;
            // Every defined analyzer type is seeded here, so the indexer getter finds a key for
            // each one. A new LevelEntity() has all four flags false.
            foreach (AnalyzerType analyzerType in GenUtils.GetEnumValues<AnalyzerType>()) {
                _filterMap[analyzerType] = new LevelEntity();
            }
        }
    }

    // ========================================================================
    //  StatFilterController
    // ========================================================================

    public sealed class StatFilterController {

        /// <summary>
        /// Применяет фильтры к статистическим отчетам.
        /// </summary>
        /// <param name="filterEntity">Объект фильтра</param>
        /// <param name="disabledErrors">Множество дезактивированных предупреждение</param>
        public StatFilterController(StatFilterEntity filterEntity, ICollection<string> disabledErrors) {
            _filterEntity = filterEntity;
            _disabledErrors = disabledErrors;
        }

        /// <summary>
        /// Filters the specified analysis run stats.
        /// </summary>
        /// <param name="analysisRunStats">The analysis run stats.</param>
        public void Filter(ref IList<AnalysisRunStatistics> analysisRunStats) {
            // Walking from the end means that removing a run does not shift the indices still to
            // be visited.
            for (int idxAnalysisRun = analysisRunStats.Count - 1; idxAnalysisRun >= 0; idxAnalysisRun--) {
                AnalysisRunStatistics analysisRunStat = analysisRunStats[idxAnalysisRun];
                // Both bounds are inclusive: a run stamped exactly at MaxStamp stays, and one tick
                // later it is removed.
                if (analysisRunStat.CreationStamp < _filterEntity.MinStamp ||
                    analysisRunStat.CreationStamp > _filterEntity.MaxStamp) {
                    // AnalysisRunStatistics does not override Equals, so Remove matches the run by
                    // reference.
                    analysisRunStats.Remove(analysisRunStat);
                    continue;
                }

                // Remove unselected analyzers
                ISet<AnalyzerType> analyzersToDelete = new HashSet<AnalyzerType>();
                // Group deletions are collected and applied after this loop, so that Groups is not
                // changed while it is being enumerated.
                foreach (KeyValuePair<AnalyzerType, AnalyzerTypeStatistics> pair in analysisRunStat.Groups) {
                    AnalyzerType analyzerType = pair.Key;
                    LevelEntity eLevel = _filterEntity[analyzerType];
                    // A group is removed only when all four flags are off. For example, flags
                    // (false, false, true, false) keep the group, and only levels 1 and 3 are
                    // later removed from its codes.
                    bool hasAnalyzerToDelete = (!eLevel.Level0 && !eLevel.Level1 && !eLevel.Level2 && !eLevel.Level3);
                    if (hasAnalyzerToDelete) {
                        analyzersToDelete.Add(analyzerType);
                        continue;
                    }

                    // Codes are removed before levels, so no level filtering is spent on disabled
                    // codes.
                    FilterCodes(pair.Value);
                    // A group left with no codes stays in Groups, just empty.
                    if (pair.Value.Codes.Count == 0)
                        continue;
                    // FilterLevels changes only each code's Levels and never Codes itself, so this
                    // enumeration is not disturbed.
                    foreach (KeyValuePair<string, ErrorCodeStatistics> pairErrorCodes in pair.Value.Codes) {
                        FilterLevels(pairErrorCodes.Value, analyzerType);
                    }
                }

                foreach (AnalyzerType analyzerType in analyzersToDelete) {
                    analysisRunStat.Groups.Remove(analyzerType);
                }
            }
        }

        private void FilterCodes(AnalyzerTypeStatistics analyzerGroup) {
            // Remove unselected warnings
            foreach (var disabledError in _disabledErrors) {
                // This runs once per disabled code, so its cost grows with the size of
                // _disabledErrors, not with the size of the group.
                analyzerGroup.Codes.Remove(disabledError);
            }
        }

        private void FilterLevels(ErrorCodeStatistics codeStatistics, AnalyzerType analyzerType) {
            // Levels are gathered first and removed afterwards, so that Levels is not changed
            // while it is being enumerated.
            IEnumerable<uint> levelsToDelete = CollectLevelsToDelete(codeStatistics, analyzerType);

            foreach (uint level in levelsToDelete) {
                codeStatistics.Levels.Remove(level);
            }
        }

        /// <summary>
        /// Returns, as a set with no duplicates, the keys of Levels that the analyzer's flags
        /// exclude.
        /// </summary>
        private IEnumerable<uint> CollectLevelsToDelete(ErrorCodeStatistics errorCodes, AnalyzerType analyzerType) {
            ISet<uint> levelsToDelete = new HashSet<uint>();
            foreach (KeyValuePair<uint, MessageCountStatistics> levelPair in errorCodes.Levels) {
                uint level = levelPair.Key;
                LevelEntity eLevel = _filterEntity[analyzerType];

                // Only keys 1, 2 and 3 are tested, so level 0 and any other key are always kept,
                // and Level0 matters only for dropping whole groups. For example, flags (true,
                // false, true, true) with levels {0, 1, 2} yield {1}.
                if (!eLevel.Level1 && level == 1) {
                    levelsToDelete.Add(level);
                } else if (!eLevel.Level2 && level == 2) {
                    levelsToDelete.Add(level);
                } else if (!eLevel.Level3 && level == 3) {
                    levelsToDelete.Add(level);
                }
            }
            return levelsToDelete;
        }

        #region Fields

        /// <summary>
        /// The filter entity
        /// </summary>
        private readonly StatFilterEntity _filterEntity;

        /// <summary>
        /// The disabled errors
        /// </summary>
        private readonly ICollection<string> _disabledErrors;
        #endregion

    }
}
