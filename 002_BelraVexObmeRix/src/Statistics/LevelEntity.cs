/*
 * Holds four on/off flags, one per severity level, which the filter reads for each analyzer type.
 * Values are compared field by field, and the equality operators and hash code match that
 * comparison.
 */
namespace BelraVex.ObmeRix.Statistics {

    public struct LevelEntity {
        public bool Level0 { get; set; }
        public bool Level1 { get; set; }
        public bool Level2 { get; set; }
        public bool Level3 { get; set; }

        /// <summary>
        /// Bool hashes are 1 or 0, so the XOR is 1 when an odd number of flags is set and 0
        /// otherwise. Equal values always get the same hash.
        /// </summary>
        public override int GetHashCode() {
            return Level0.GetHashCode() ^ Level1.GetHashCode() ^ Level2.GetHashCode() ^ Level3.GetHashCode();
        }

        public override bool Equals(object obj) {
            // The exact type check means only a boxed LevelEntity can match, and null gives false.
            return obj != null && obj.GetType() == typeof(LevelEntity) && Equals((LevelEntity)obj);
        }

        public bool Equals(LevelEntity eLevel) {
            return (Level0 == eLevel.Level0 && Level1 == eLevel.Level1 && Level2 == eLevel.Level2 &&
                    Level3 == eLevel.Level3);
        }

        public static bool operator ==(LevelEntity eLevel1, LevelEntity eLevel2) {
            return eLevel1.Equals(eLevel2);
        }

        public static bool operator !=(LevelEntity eLevel1, LevelEntity eLevel2) {
            return !eLevel1.Equals(eLevel2);
        }
    }
}
