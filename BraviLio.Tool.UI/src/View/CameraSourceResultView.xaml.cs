/*
 * Supplies result images for a camera source tool to the base tool view. The constructor keeps the
 * tool, and GetResultView reads its four output images (depth, color, left and right IR) at call
 * time. Each image is paired with a display label made of the tool's name plus a suffix, and with
 * a lookup key that also carries the tool's Identity.
 */
using System.Windows;
using BraviLio.Common.WPF.Core.Base;

namespace BraviLio.Tool.UI.View
{
    public partial class CameraSourceResultView : BaseToolView
    {
        private CameraSourceTool _cameraSourceTool;
        public CameraSourceResultView(CameraSourceTool tool) : base(tool)
        {
            InitializeComponent();
            this._cameraSourceTool = tool;

        }

        /// <summary>
        /// Builds a new list on each call in the fixed order Depth, Color, IRLeft, IRRight, and
        /// only the Depth entry passes true as the fourth argument. Output images are passed as
        /// they are, so a null image still gets an entry.
        /// </summary>
        public override System.Collections.Generic.List<ResultImage> GetResultView()
        {
            if (_cameraSourceTool.OutputImageDepth != null)
            {
                return new System.Collections.Generic.List<ResultImage>
                {
                    new ResultImage(_cameraSourceTool.OutputImageDepth, null, this._cameraSourceTool.Name+".Depth",true)
                    {
                        // The key joins Identity and the label with "||". For example, Identity
                        // "7" and Name "Cam" give "7||Cam.Depth", so two tools with the same name
                        // still get different keys when their Identity differs.
                        Key = this._cameraSourceTool.Identity+"||"+ this._cameraSourceTool.Name + ".Depth",
                    },
                    new ResultImage(_cameraSourceTool.OutputImageColor, null, this._cameraSourceTool.Name+".Color"){
                        Key = this._cameraSourceTool.Identity+"||"+ this._cameraSourceTool.Name + ".Color",
                    },
                    new ResultImage(_cameraSourceTool.OutputImageIRLeft, null,  this._cameraSourceTool.Name+".IRLeft"){
                        Key = this._cameraSourceTool.Identity+"||"+ this._cameraSourceTool.Name + ".IRLeft",
                    },
                    new ResultImage(_cameraSourceTool.OutputImageIRRight, null, this._cameraSourceTool.Name+".IRRight"){ 
                        Key = this._cameraSourceTool.Identity+"||"+ this._cameraSourceTool.Name + ".IRRight",
                    }
                };
            }
            return new System.Collections.Generic.List<ResultImage>
            {
                new ResultImage(_cameraSourceTool.OutputImageDepth, null, this._cameraSourceTool.Name+".Depth",true){
                    Key = this._cameraSourceTool.Identity+"||"+ this._cameraSourceTool.Name + ".Depth",
                },
                new ResultImage(_cameraSourceTool.OutputImageColor, null, this._cameraSourceTool.Name+".Color"){
                    Key = this._cameraSourceTool.Identity+"||"+ this._cameraSourceTool.Name + ".Color",
                },
                new ResultImage(_cameraSourceTool.OutputImageIRLeft, null,  this._cameraSourceTool.Name+".IRLeft"){
                    Key = this._cameraSourceTool.Identity+"||"+ this._cameraSourceTool.Name + ".IRLeft",
                },
                new ResultImage(_cameraSourceTool.OutputImageIRRight, null, this._cameraSourceTool.Name+".IRRight"){
                    Key = this._cameraSourceTool.Identity+"||"+ this._cameraSourceTool.Name + ".IRRight",
                }
            };
        }
        /// <summary>
        /// No work starts here; the images are read from the tool only when GetResultView runs.
        /// </summary>
        public override void RunAsync()
        {
        }
    }
}
