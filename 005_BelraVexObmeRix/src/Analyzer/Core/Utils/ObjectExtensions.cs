namespace BelraVex.ObmeRix.Analyzer.Core.Utils
{
    public static class ObjectExtensions
    {
        /// <summary>True for a constant equal to its type's default: null, false, '\0', 0.</summary>
        public static bool IsEqualsDefault(this object value)
        {
            switch (value)
            {
                case null: return true;
                case bool boolean: return !boolean;
                case char character: return character == '\0';
                case decimal number: return number == 0;
                default: return value.GetType().IsPrimitive && System.Convert.ToDouble(value) == 0;
            }
        }
    }
}
