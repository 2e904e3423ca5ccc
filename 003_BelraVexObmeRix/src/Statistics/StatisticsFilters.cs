/*
 * Filters a list of per-run analysis statistics in place, using a StatFilterEntity and a
 * collection of disabled warning codes. StatFilterEntity holds an inclusive date range and, for
 * every AnalyzerType value, a LevelEntity of four level flags. StatFilterController.Filter walks
 * the runs from last to first and drops runs outside the range. In each remaining run it drops
 * analyzer groups with no flag set, strips disabled codes from the other groups, and removes level
 * entries whose flag is off. The caller's filter entity and disabled-code collection are shared by
 * reference, and every change is made to the passed statistics objects themselves.
 */
using System;
using BelraVex.ObmeRix.CommonTypes;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace BelraVex.ObmeRix.Statistics
{
    public static class GenUtils
    {
        /// <summary>
        /// Returns the values of enum T as an array; for a non-enum T it returns an empty array
        /// rather than letting Enum.GetValues throw.
        /// </summary>
        public static T[] GetEnumValues<T>()
        {
            if (typeof(T).IsEnum)
            {
                var types = Enum.GetValues(typeof(T));
                return (T[])types;
            }

            return new T[0];
        }
    }
    public static class AnalyzerTypeUtils
    {
        public static string GetShortName(AnalyzerType analyzerType)
        {
            Type type = analyzerType.GetType();

            // Reads the XmlEnumAttribute on the enum field with the same name and returns its
            // Name; First throws if the value has no such attribute.
            var analyzerTypeAttribute = (from object attr in type.GetField(analyzerType.ToString()).GetCustomAttributes(typeof(XmlEnumAttribute), false)
                                         let analyzerTypeAttr = (XmlEnumAttribute)attr
                                         select analyzerTypeAttr).First();

            return analyzerTypeAttribute.Name;
        }

    }

    public struct LevelEntity
    {
        public bool Level0 { get; set; }
        public bool Level1 { get; set; }
        public bool Level2 { get; set; }
        public bool Level3 { get; set; }

        /// <summary>
        /// XORs the four flag hashes, so entities with equal flags always hash alike, as Equals
        /// requires.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Level0.GetHashCode()^Level1.GetHashCode()^Level2.GetHashCode()^Level3.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (obj == null || obj.GetType()!=typeof(LevelEntity))
            {
                return false;
            }
            return Equals((LevelEntity) obj);
        }

        public bool Equals(LevelEntity eLevel)
        {
            return Level0==eLevel.Level0 && Level1==eLevel.Level1 && Level2==eLevel.Level2 && Level3==eLevel.Level3;
        }

        public static bool operator ==(LevelEntity eLevel1, LevelEntity eLevel2)
        {
            return eLevel1.Equals(eLevel2);
        }

        public static bool operator !=(LevelEntity eLevel1, LevelEntity eLevel2)
        {
            return !eLevel1.Equals(eLevel2);
        }
    }

    public sealed class StatFilterEntity
    {
        private readonly DateTime _minStamp;
        private readonly DateTime _maxStamp;

        private readonly IDictionary<AnalyzerType, LevelEntity> _filterMap = new Dictionary<AnalyzerType, LevelEntity>();

        public StatFilterEntity(DateTime minStamp, DateTime maxStamp)
        {
            _minStamp = minStamp;
            _maxStamp = maxStamp;

            var types = GenUtils.GetEnumValues<AnalyzerType>();

            foreach (var type in types)
            {
                // Every AnalyzerType value gets an entry, so the indexer never misses a key. A
                // default LevelEntity has all four flags false, which leaves that analyzer
                // excluded until the caller sets it.
                _filterMap[type] = new LevelEntity();
            }
        }

        public LevelEntity this[AnalyzerType analyzerType]
        {
            get { return _filterMap[analyzerType]; }
            set { _filterMap[analyzerType]=value; }
        }

        public DateTime MinStamp
        {
            get{ return _minStamp;}
        }
        
        public DateTime MaxStamp
        {
            get { return _maxStamp;}
        }
    }

    public sealed class StatFilterController
    {
        private readonly StatFilterEntity _filterEntity;
        private readonly ICollection<string> _disabledErrors;

        public StatFilterController(StatFilterEntity filterEntity, ICollection<string> disabledErrors)
        {
            _filterEntity = filterEntity;
            _disabledErrors = disabledErrors;
        }

        /// <summary>
        /// Loops from the last index down, so removing a run does not shift runs that have not been
        /// visited yet.
        /// </summary>
        public void Filter(ref IList<AnalysisRunStatistics> analysisRunStats)
        {
            for (int indexStats = analysisRunStats.Count-1; indexStats >= 0; --indexStats)
            {
                var runStatistics = analysisRunStats[indexStats];
                // Both bounds are inclusive: a run stamped exactly at MinStamp or MaxStamp is
                // kept.
                if (runStatistics.CreationStamp<_filterEntity.MinStamp || runStatistics.CreationStamp>_filterEntity.MaxStamp)
                {
                    analysisRunStats.Remove(runStatistics);
                    continue;
                }
                // Groups to drop are collected here and removed after the loop, so Groups is not
                // changed while it is being enumerated.
                var analyzerTypeToDelete = new HashSet<AnalyzerType>();
                foreach (KeyValuePair<AnalyzerType, AnalyzerTypeStatistics> analyzerGroup in runStatistics.Groups)
                {
                    AnalyzerType analyzerType = analyzerGroup.Key;

                    var levelEntity = _filterEntity[analyzerType];
                    // Level0 is checked only here: a group stays if any of the four flags is set,
                    // but level 0 entries themselves are never removed below.
                    var analyzerTypeNotChoosen = !levelEntity.Level0 & !levelEntity.Level1 & !levelEntity.Level2 & !levelEntity.Level3;
                    if (analyzerTypeNotChoosen)
                    {
                        analyzerTypeToDelete.Add(analyzerType);
                        continue;
                    }

                    // Disabled codes are removed from every kept group, whatever its level flags.
                    FilterCodes(analyzerGroup.Value);
                    
                    if (analyzerGroup.Value.Codes.Count == 0)
                    {
                        continue;
                    }
                
                    foreach (var codeStatistics in analyzerGroup.Value.Codes)
                    {
                        FilterLevels(codeStatistics.Value, analyzerType);
                    }
                }

                foreach (var c in analyzerTypeToDelete)
                {
                    runStatistics.Groups.Remove(c);
                }
            }
        }

        private void FilterCodes(AnalyzerTypeStatistics analyzerGroup)
        {
            foreach (string disabledError in _disabledErrors)
            {
                analyzerGroup.Codes.Remove(disabledError);
            }
        }

        private void FilterLevels(ErrorCodeStatistics codeStatistics, AnalyzerType analyzerType)
        {
            var levelsToDelete = CollectLevelsToDelete(codeStatistics, analyzerType);
            foreach (var level in levelsToDelete)
            {
                codeStatistics.Levels.Remove(level);
            }
        }

        /// <summary>
        /// Returns the keys 1, 2 or 3 whose flag in the analyzer's LevelEntity is false; with only
        /// Level2 set, levels {0,1,3} yield {1,3}. Any other key is kept. Keys are gathered first
        /// because Levels is enumerated here and must not change during the loop.
        /// </summary>
        private IEnumerable<uint> CollectLevelsToDelete(ErrorCodeStatistics errorCodes, AnalyzerType analyzerType)
        {
            var levelsToDelete = new HashSet<uint>();
            foreach (var level in errorCodes.Levels)
            {
                uint levelKey = level.Key;
                var le = _filterEntity[analyzerType];
                if (!le.Level1 && levelKey == 1)
                {
                    levelsToDelete.Add(levelKey);
                    continue;
                }
                if (!le.Level2 && levelKey == 2)
                {
                    levelsToDelete.Add(levelKey);
                    continue;
                }
                if (!le.Level3 && levelKey == 3)
                {
                    levelsToDelete.Add(levelKey);
                    continue;
                }
            }
            return levelsToDelete;
        }
    }
}
