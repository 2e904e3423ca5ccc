// Stand-in for SourceGrid.Conditions.ICondition (SourceGrid library): a rule that can give a column's data cells
// another view row by row.
using SourceGrid.Cells.Views;

namespace SourceGrid.Conditions
{
    public interface ICondition
    {
        bool Evaluate(DataGridColumn column, int gridRow, object itemRow);

        Cell View { get; }
    }
}
