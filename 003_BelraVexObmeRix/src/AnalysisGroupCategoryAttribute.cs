/*
 * Marks the property that switches a whole group of detectable errors off; CategoryName is the
 * Category text of the rules in that group.
 */
using System;

namespace BelraVex.ObmeRix
{
    [AttributeUsage(AttributeTargets.Property)]
    public class AnalysisGroupCategoryAttribute : Attribute
    {
        public AnalysisGroupCategoryAttribute(string categoryName)
        {
            CategoryName = categoryName;
        }

        public string CategoryName { get; private set; }
    }
}
