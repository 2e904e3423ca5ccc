// Stand-in for SourceGrid.Cells.Models.ModelContainer (SourceGrid library): the models of a column cell. A model
// added takes every role it implements (value, image, tooltip); without a value model a data cell shows its bound
// field and a header cell its caption.
namespace SourceGrid.Cells.Models
{
    public class ModelContainer
    {
        public IValueModel ValueModel { get; set; }

        public IImage ImageModel { get; private set; }

        public IToolTipText ToolTipModel { get; private set; }

        public void AddModel(IModel model)
        {
            if (model is IValueModel valueModel)
                ValueModel = valueModel;
            if (model is IImage imageModel)
                ImageModel = imageModel;
            if (model is IToolTipText toolTipModel)
                ToolTipModel = toolTipModel;
        }
    }
}
