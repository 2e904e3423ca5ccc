// Stand-in for SourceGrid.Conditions.ConditionView (SourceGrid library): draws a column's cell with View wherever
// EvaluateFunction returns true for its bound row.
using System;
using SourceGrid.Cells.Views;

namespace SourceGrid.Conditions
{
    public class ConditionView : ICondition
    {
        public ConditionView(Cell view)
        {
            View = view;
        }

        public Cell View { get; }

        public Func<DataGridColumn, int, object, bool> EvaluateFunction { get; set; }

        public bool Evaluate(DataGridColumn column, int gridRow, object itemRow)
        {
            return EvaluateFunction != null && EvaluateFunction(column, gridRow, itemRow);
        }
    }
}
