// Stand-in for the column cells of SourceGrid's DataGrid (SourceGrid library): what every cell of one column shows
// (view), where its value, image and tooltip come from (models), whether it edits, and what it does under the mouse.
using System.Collections.Generic;
using SourceGrid.Cells.Controllers;
using SourceGrid.Cells.Editors;
using SourceGrid.Cells.Models;
using SourceGrid.Cells.Views;

namespace SourceGrid.Cells
{
    public class ColumnCell
    {
        internal ColumnCell(Cell view)
        {
            View = view;
        }

        public Cell View { get; set; }

        public ModelContainer Model { get; } = new ModelContainer();

        public EditorBase Editor { get; } = new EditorBase();

        internal List<ControllerBase> Controllers { get; } = new List<ControllerBase>();

        public void AddController(ControllerBase controller)
        {
            Controllers.Add(controller);
        }
    }
}
