/*
 * Column positions of the warning grid, shared by the grid, tooltip and image code to locate
 * cells.
 */
namespace BelraVex.ObmeRix.UI.DynamicErrorList
{
	class GridColumnIndexes
	{
		public const int FavIcon = 0;
		public const int Level = 1;
		public const int Order = 2;
		public const int ErrorCode = 3;
		public const int Message = 4;
		public const int Project = 5;
		public const int ShortFile = 6;
		public const int Line = 7;
		public const int FalseAlarm = 8;
	}
}
