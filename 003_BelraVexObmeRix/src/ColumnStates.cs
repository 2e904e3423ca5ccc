using System;

namespace BelraVex.ObmeRix
{
    /// <summary>
    /// Class represents columns of output table. For every column we navigate its state: width and visibility. 
    /// </summary>
    public class ColumnStates
    {
        /// <summary>Minimum size of resizable column</summary>
        public const int MinSizeResizable = 30;

        /// <summary>Gets or sets value of Project</summary>
        public Boolean Project_IsVisible = false;
        /// <summary>Gets or sets value of Order</summary>
        public Boolean Order_IsVisible = false;
        /// <summary>Gets value of FavIcon</summary>
        public readonly int FavIcon = 21; // there is no FavIcon_IsVisible
        /// <summary>Gets value of Level</summary>
        public readonly int Level = 20; // there is no Level_IsVisible
        /// <summary>Gets or sets value of Order</summary>
        public int Order = 60;
        /// <summary>Gets or sets value of ErrorCode</summary>
        public int ErrorCode = 65;
        /// <summary>Gets or sets value of Message</summary>
        public int Message = 300;
        /// <summary>Gets or sets value of Project</summary>
        public int Project = 200;
        /// <summary>Gets or sets value of ShortFile</summary>
        public int ShortFile = 200;
        /// <summary>Gets or sets value of Line</summary>
        public int Line = 110;
        /// <summary>Gets value of FalseAlarm</summary>
        public readonly int FalseAlarm = 50;
    }
}
