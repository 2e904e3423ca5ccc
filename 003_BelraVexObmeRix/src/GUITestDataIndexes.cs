/*
 * Integer indexes 0 to 16 into one shared data array. Counts occupy 0 to 5, state values 6 to 13,
 * and the selected file name, retired count and retired state 14 to 16. Each index must stay
 * unique.
 */
namespace BelraVex.ObmeRix
{
    public class GUITestDataIndexes
    {
        public const int ErrorsNum = 0;
        public const int FailsNum = 1;
        public const int L1Num = 2;
        public const int L2Num = 3;
        public const int L3Num = 4;
        public const int FANum = 5;

        public const int FailsState = 6;
        public const int L1State = 7;
        public const int L2State = 8;
        public const int L3State = 9;
        public const int FAState = 10;
        public const int _64State = 11;
        public const int GAState = 12;
        public const int OPState = 13;

        public const int SelectedMessageFilename = 14;
        public const int RetiredMessageNum = 15;
        public const int RetiredState = 16;
    }
}
