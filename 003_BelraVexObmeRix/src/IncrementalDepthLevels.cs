/*
 * 0 keeps the current levels; 1 to 3 show progressively more levels.
 */
namespace BelraVex.ObmeRix
{
    public enum IncrementalDepthLevels
    {
        Preserve_Current_Levels			= 0,
        Show_Level1_Only				= 1,
        Show_Level1_and_Level2			= 2,
        Show_All_Levels					= 3
    };
}
