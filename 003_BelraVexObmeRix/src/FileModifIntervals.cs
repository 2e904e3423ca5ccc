/*
 * Each value equals its number of days, so it can be used directly as a day count; 0 means no date
 * filter.
 */
namespace BelraVex.ObmeRix
{
    public enum FileModifIntervals
    {
        Check_All_Files = 0,
        In_last_day		= 1,
        In_last_2_days	= 2,
        In_last_3_days	= 3,
        In_last_4_days	= 4,
        In_last_5_days	= 5,
        In_last_6_days	= 6,
        In_last_7_days	= 7,
        In_last_30_days = 30
    };
}
