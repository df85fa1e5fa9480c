/*
 * Maps a tool instance to the result control that displays it. GetResultControl tests the tool's
 * runtime type against one long ordered chain of type patterns. It builds the control for the
 * first match and passes the typed tool to that control's constructor. CameraSourceTool,
 * CSharpScriptTool, DepthSpeckleFilterTool, FitEllipseTool, ImageSaveTool, SetupHelperTool and
 * TcpTool explicitly get null, as does any type not listed. Callers must therefore expect a null
 * control.
 */
using BraviLio.Common.WPF;
using BraviLio.Tool.UI.View;

namespace BraviLio.Tool.UI
{
    /// <summary>
    /// 기본 컨트롤 팩토리
    /// </summary>
    public class DefaultResultControlFactory : ResultControlFactory
    {        
        /// <summary>
        /// Every call builds a new control, and nothing is cached. A null tool fails every `is`
        /// test and reaches the final else, so it returns null. The checks run top to bottom and
        /// the first match wins. If a listed tool type derives from one tested earlier, the earlier
        /// branch catches it. So a branch for a more derived type must come before the branch for
        /// its base type.
        /// </summary>
        public override BaseResultControl GetResultControl(ITool tool)
        {
            // Control names do not always mirror tool names. PM2dTool yields
            // PMAlignToolResultControl, BgBuilderTool yields ResetBackgroundToolResultControl and
            // FindLineTool yields FindLineResultControl. To support a new tool, add a branch here
            // above any broader type it could also match.
            if (tool is CreateSegmentAvgSegsTool createSegmentAvgSegsTool) return new CreateSegmentAvgSegsToolResultControl(createSegmentAvgSegsTool);
            else if (tool is CreateLineParallelTool createLineParallelTool) return new CreateLineParallelToolResultControl(createLineParallelTool);
            else if (tool is CreateSegmentTool createSegmentTool) return new CreateSegmentToolResultControl(createSegmentTool);
            else if (tool is AngleLineLineTool angleLineLineTool) return new AngleLineLineToolResultControl(angleLineLineTool);
            else if (tool is AnglePointPointTool anglePointPointTool) return new AnglePointPointToolResultControl(anglePointPointTool);
            else if (tool is BgBuilderTool bgBuilderTool) return new ResetBackgroundToolResultControl(bgBuilderTool);            
            else if (tool is BlobTool blobTool) return new BlobToolResultControl(blobTool);
            else if (tool is CaliperTool caliperTool) return new CaliperToolResultControl(caliperTool);            
            else if (tool is CameraSourceTool) return null;
            else if (tool is CreateCircleTool createCircleTool) return new CreateCircleToolResultControl(createCircleTool);
            else if (tool is CreateLineBisectPointsTool createLineBisectPointsTool) return new CreateLineBisectPointsToolResultControl(createLineBisectPointsTool);
            else if (tool is CreateLinePerpendicularTool createLinePerpendicularTool) return new CreateLinePerpendicularToolResultControl(createLinePerpendicularTool);
            else if (tool is CreateLineTool createLineTool) return new CreateLineToolResultControl(createLineTool);
            else if (tool is CSharpScriptTool) return null;
            else if (tool is DepthSpeckleFilterTool) return null;
            else if (tool is DistanceCircleCircleTool distanceCircleCircleTool) return new DistanceCircleCircleToolResultControl(distanceCircleCircleTool);
            else if (tool is DistanceLineCircleTool distanceLineCircleTool) return new DistanceLineCircleToolResultControl(distanceLineCircleTool);
            else if (tool is DistancePointCircleTool distancePointCircleTool) return new DistancePointCircleToolResultControl(distancePointCircleTool);
            else if (tool is DistancePointLineTool distancePointLineTool) return new DistancePointLineToolResultControl(distancePointLineTool);
            else if (tool is DistancePointPointTool distancePointPointTool) return new DistancePointPointToolResultControl(distancePointPointTool);
            else if (tool is DistancePointSegmentTool distancePointSegmentTool) return new DistancePointSegmentToolResultControl(distancePointSegmentTool);            
            else if (tool is DistanceSegmentCircleTool distanceSegmentCircleTool) return new DistanceSegmentCircleToolResultControl(distanceSegmentCircleTool);
            else if (tool is DistanceSegmentLineTool distanceSegmentLineTool) return new DistanceSegmentLineToolResultControl(distanceSegmentLineTool);
            else if (tool is DistanceSegmentSegmentTool distanceSegmentSegmentTool) return new DistanceSegmentSegmentToolResultControl(distanceSegmentSegmentTool);
            else if (tool is FindCircleTool findCircleTool) return new FindCircleToolResultControl(findCircleTool);
            else if (tool is FindLineTool findLineTool) return new FindLineResultControl(findLineTool);
            else if (tool is FitCircleTool fitCircleTool) return new FitCircleToolResultControl(fitCircleTool);
            else if (tool is FitEllipseTool) return null;
            else if (tool is FitLineTool fitLineTool) return new FitLineToolResultControl(fitLineTool);
            else if (tool is ImageSaveTool) return null;
            else if (tool is ImageSourceTool imageSourceTool) return new ImageSourceToolResultControl(imageSourceTool);
            else if (tool is IntersectCircleCircleTool intersectCircleCircleTool) return new IntersectCircleCircleToolResultControl(intersectCircleCircleTool);
            else if (tool is IntersectLineCircleTool intersectLineCircleTool) return new IntersectLineCircleToolResultControl(intersectLineCircleTool);
            else if (tool is IntersectLineLineTool intersectLineLineTool) return new IntersectLineLineToolResultControl(intersectLineLineTool);
            else if (tool is IntersectSegmentCircleTool intersectSegmentCircleTool) return new IntersectSegmentCircleToolResultControl(intersectSegmentCircleTool);
            else if (tool is IntersectSegmentLineTool intersectSegmentLineTool) return new IntersectSegmentLineToolResultControl(intersectSegmentLineTool);
            else if (tool is IntersectSegmentSegmentTool intersectSegmentSegmentTool) return new IntersectSegmentSegmentToolResultControl(intersectSegmentSegmentTool);
            else if (tool is PackageMeasureTool packageMeasureTool) return new PackageMeasureToolResultControl(packageMeasureTool);
            else if (tool is PM2dTool pmAlignTool) return new PMAlignToolResultControl(pmAlignTool);
            else if (tool is SetupHelperTool) return null;
            else if (tool is TcpTool) return null;
            else if (tool is CalibCheckerboardTool calibCheckerboardTool) return new CalibCheckerboardToolResultControl(calibCheckerboardTool);
            else if (tool is DepthImageHeightCalculatorTool depthImageHeightCalculatorTool) return new DepthImageHeightCalculatorToolResultControl(depthImageHeightCalculatorTool);
            else if (tool is DepthImagePlaneEstimatorTool depthImagePlaneEstimatorTool) return new DepthImagePlaneEstimatorToolResultControl(depthImagePlaneEstimatorTool);
            else if (tool is DepthImageVolumeCalculatorTool depthImageVolumeCalculatorTool) return new DepthImageVolumeCalculatorToolResultControl(depthImageVolumeCalculatorTool);
            else if (tool is Create3dLineTool create3dLineTool) return new Create3dLineToolResultControl(create3dLineTool);
            else if (tool is Create3dLineSegmentTool create3dLineSegmentTool) return new Create3dLineSegmentToolResultControl(create3dLineSegmentTool);
            else if (tool is Create3dPlaneTool create3dPlaneTool) return new Create3dPlaneToolResultControl(create3dPlaneTool);
            else if (tool is CreateOrientedBoundingBoxTool createOrientedBoundingBoxTool) return new CreateOrientedBoundingBoxToolResultControl(createOrientedBoundingBoxTool);
            else if (tool is CreateBoundingBoxTool createBoundingBoxTool) return new CreateBoundingBoxToolResultControl(createBoundingBoxTool);
            else if (tool is Create3dSphereTool create3dSphereTool) return new Create3dSphereToolResultControl(create3dSphereTool);
            else if (tool is Create3dCylinderTool create3dCylinderTool) return new Create3dCylinderToolResultControl(create3dCylinderTool);
            else if (tool is Create3dCircleTool create3dCircleTool) return new Create3dCircleToolResultControl(create3dCircleTool);
            else if (tool is Create3dRectangleTool create3dRectangleTool) return new Create3dRectangleToolResultControl(create3dRectangleTool);
            else if (tool is PointCloudTransformTool pointCloudTransformTool) return new PointCloudTransformToolResultControl(pointCloudTransformTool);
            else if (tool is PointCloudMergeTool pointCloudMergeTool) return new PointCloudMergeToolResultControl(pointCloudMergeTool);
            else if (tool is DepthToPointCloudTool depthToPointCloudTool) return new DepthToPointCloudToolResultControl(depthToPointCloudTool);
            else if (tool is PointCloudLoadTool pointCloudLoadTool) return new PointCloudLoadToolResultControl(pointCloudLoadTool);
            else if (tool is PointCloudCropTool pointCloudCropTool) return new PointCloudCropToolResultControl(pointCloudCropTool);
            else if (tool is PointCloudPointRemoveTool pointCloudPointRemoveTool) return new PointCloudPointRemoveToolResultControl(pointCloudPointRemoveTool);
            else if (tool is PointCloudBoundingBoxTool pointCloudBoundingBoxTool) return new PointCloudBoundingBoxToolResultControl(pointCloudBoundingBoxTool);
            else if (tool is Extract3dSphereTool extract3dSphereTool) return new Extract3dSphereToolResultControl(extract3dSphereTool);
            else if (tool is Extract3dCylinderTool extract3dCylinderTool) return new Extract3dCylinderToolResultControl(extract3dCylinderTool);
            else if (tool is PointCloudDownSampleTool pointCloudDownSampleTool) return new PointCloudDownSampleToolResultControl(pointCloudDownSampleTool);
            else if (tool is Extract3dPlaneTool extract3dPlaneTool) return new Extract3dPlaneToolResultControl(extract3dPlaneTool);
            else if (tool is Distance3dPoint3dLine3dTool distance3dPoint3dLine3dTool) return new Distance3dPoint3dLine3dToolResultControl(distance3dPoint3dLine3dTool);
            else if (tool is Distance3dPoint3dPlane3dTool distance3dPoint3dPlane3dTool) return new Distance3dPoint3dPlane3dToolResultControl(distance3dPoint3dPlane3dTool);
            else if (tool is Distance3dLine3dSphere3dTool distance3dLine3dSphere3dTool) return new Distance3dLine3dSphere3dToolResultControl(distance3dLine3dSphere3dTool);
            else if (tool is Distance3dPoint3dPoint3dTool distance3dPoint3dPoint3dTool) return new Distance3dPoint3dPoint3dToolResultControl(distance3dPoint3dPoint3dTool);
            else if (tool is Distance3dPoint3dLineSegment3dTool distance3dPoint3dLineSegment3dTool) return new Distance3dPoint3dLineSegment3dToolResultControl(distance3dPoint3dLineSegment3dTool);
            else if (tool is Distance3dPlane3dSphere3dTool distance3dPlane3dSphere3dTool) return new Distance3dPlane3dSphere3dToolResultControl(distance3dPlane3dSphere3dTool);
            else if (tool is Distance3dPoint3dCylinder3dTool distance3dPoint3dCylinder3dTool) return new Distance3dPoint3dCylinder3dToolResultControl(distance3dPoint3dCylinder3dTool);
            else if (tool is Distance3dPoint3dSphere3dTool distance3dPoint3dSphere3dTool) return new Distance3dPoint3dSphere3dToolResultControl(distance3dPoint3dSphere3dTool);
            else if (tool is Distance3dPoint3dOrientedBoundingBox3dTool distance3dPoint3dOrientedBoundingBox3dTool) return new Distance3dPoint3dOrientedBoundingBox3dToolResultControl(distance3dPoint3dOrientedBoundingBox3dTool);
            else if (tool is Distance3dLineSegment3dSphere3dTool distance3dLineSegment3dSphere3dTool) return new Distance3dLineSegment3dSphere3dToolResultControl(distance3dLineSegment3dSphere3dTool);
            else if (tool is PointCloudSaveTool pointCloudSaveTool) return new PointCloudSaveToolResultControl(pointCloudSaveTool);
            else if (tool is Distance3dSphere3dSphere3dTool distance3dSphere3dSphere3dTool) return new Distance3dSphere3dSphere3dToolResultControl(distance3dSphere3dSphere3dTool);
            else if (tool is Distance3dPoint3dBoundingBox3dTool distance3dPoint3dBoundingBox3dTool) return new Distance3dPoint3dBoundingBox3dToolResultControl(distance3dPoint3dBoundingBox3dTool);
            else if (tool is Angle3dLine3Plane3dTool angle3dLine3Plane3dTool) return new Angle3dLine3Plane3dToolResultControl(angle3dLine3Plane3dTool);
            else if (tool is Angle3dLine3dLine3dTool angle3dLine3dLine3dTool) return new Angle3dLine3dLine3dToolResultControl(angle3dLine3dLine3dTool);
            else if (tool is Angle3dPlane3dPlane3dTool angle3dPlane3dPlane3dTool) return new Angle3dPlane3dPlane3dToolResultControl(angle3dPlane3dPlane3dTool);
            else if (tool is Intersect3dLine3dSphere3dTool intersect3dLine3dSphere3dTool) return new Intersect3dLine3dSphere3dToolResultControl(intersect3dLine3dSphere3dTool);
            else if (tool is Intersect3dLine3dLine3dTool intersect3dLine3dLine3dTool) return new Intersect3dLine3dLine3dToolResultControl(intersect3dLine3dLine3dTool);
            else if (tool is Intersect3dLine3dPlane3dTool intersect3dLine3dPlane3dTool) return new Intersect3dLine3dPlane3dToolResultControl(intersect3dLine3dPlane3dTool);
            else if (tool is Intersect3dPlane3dPlane3dTool intersect3dPlane3dPlane3dTool) return new Intersect3dPlane3dPlane3dToolResultControl(intersect3dPlane3dPlane3dTool);
            else if (tool is Intersect3dPlane3dCylinder3dTool intersect3dPlane3dCylinder3dTool) return new Intersect3dPlane3dCylinder3dToolResultControl(intersect3dPlane3dCylinder3dTool);
            else if (tool is Intersect3dPlane3dSphere3dTool intersect3dPlane3dSphere3dTool) return new Intersect3dPlane3dSphere3dToolResultControl(intersect3dPlane3dSphere3dTool);
            else if (tool is ImageLoadTool imageLoadTool) return new ImageLoadToolResultControl(imageLoadTool);
            else return null;
        }
    }
}
