/*
 * Displays blob results over the input image with an editable rectangle ROI. Rectangle edits are
 * written into the tool's RectRoi, and UpdateResultInfo redraws the ROI and the filtered blobs.
 */
using BraviLio.Tool.UI.Components;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class BlobToolResultControl : ToolResultControl
    {
        private BlobTool Tool;
        private BlobToolResultViewModel _viewModel;
        public BlobControl _blobControl = new BlobControl();

        public BlobToolResultControl(BlobTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new BlobToolResultViewModel(tool);
            ShowImage(_viewModel, "MainImage", _blobControl, _blobControl.InputRectangle);
            _blobControl.InputRectangle.DataChanged += (name, value) =>
            {
                // Values arrive as boxed doubles and are truncated to int, e.g. 12.7 becomes 12
                // and -3.6 becomes -3.
                if (name == "TopLeftX") Tool.RectRoi.X = (int)(double)value;
                else if (name == "TopLeftY") Tool.RectRoi.Y = (int)(double)value;
                else if (name == "RectWidth") Tool.RectRoi.W = (int)(double)value;
                else if (name == "RectHeight") Tool.RectRoi.H = (int)(double)value;
            };
        }

        public override void UpdateResultImage()
        {
            _viewModel.MainImage = EditorImage(Tool.InputImage);
        }

        public override void UpdateResultInfo()
        {
            // The ROI and the results are checked separately, so either can be shown without the
            // other.
            if (Tool.RectRoi != null) _blobControl.Init(Tool.RectRoi);
            if (Tool.FilterResults != null) _blobControl.UpdateResult(Tool.FilterResults);
        }
    }
}
