/*
 * STAND-IN (stubs/BasaltExtern): C mirror of every interop struct that the managed library
 * (BraviLio, namespace BraviLio.Internal) passes to or receives from BasaltExtern.
 *
 * Each struct here has the same fields, in the same order and with the same types, as its C#
 * twin (sequential layout, natural alignment, x64). Keep the two in step: a change on one side
 * needs the same change on the other.
 *
 * Conventions of the managed side:
 *  - bool fields are one byte (C# [MarshalAs(UnmanagedType.U1/I1)]).
 *  - char name[N] fields are C# ByValTStr strings: NUL-terminated, at most N-1 characters.
 *  - PcvlError.msg is a C string that native code allocates with malloc() (CoTaskMemAlloc on
 *    Windows); the managed marshaller copies it and frees it with free() (CoTaskMemFree on
 *    Windows). On entry msg is NULL (managed default);
 *    native code must not free what it finds there.
 *  - Matrices and extrinsics are row-major.
 *  - void* fields hold native handles/pointers (images, native vectors) owned by the native side.
 */
#pragma once

#include <stdint.h>
#ifndef __cplusplus
#include <stdbool.h>
#endif

#ifdef __cplusplus
extern "C" {
#endif

/* ---------------------------------------------------------------- errors, licence */

/* BraviLio.Internal.PcvlError: errorCode 0 (PCVL_ERR_OK) = success. */
typedef struct PcvlError {
    int32_t errorCode;
    char*   msg;            /* allocated by native code (bx::dupString), or NULL */
} PcvlError;

#define PCVL_ERR_OK 0

/* BraviLio.Internal.LicenseInfo, returned by value from get_license_info.
   status 0 = valid licence; expireTime = seconds since 1970-01-01 UTC. */
typedef struct LicenseInfo {
    int32_t status;
    int64_t expireTime;
} LicenseInfo;

/* ---------------------------------------------------------------- flat value types */

typedef struct VisionPoint2d { double X, Y; } VisionPoint2d;
typedef struct VisionPoint2f { float  X, Y; } VisionPoint2f;
typedef struct VisionPoint2i { int32_t X, Y; } VisionPoint2i;
typedef struct VisionPoint3d { double X, Y, Z; } VisionPoint3d;
/* point-cloud point: 3 floats, 12 bytes (same layout as SharpDX.Vector3) */
typedef struct VisionPoint3f { float  X, Y, Z; } VisionPoint3f;
/* point-cloud colour: 3 bytes in the order blue, green, red */
typedef struct VisionColor3b { uint8_t Blue, Green, Red; } VisionColor3b;

typedef struct VisionSize2d { double  Width, Height; } VisionSize2d;
typedef struct VisionSize2f { float   Width, Height; } VisionSize2f;
typedef struct VisionSize2i { int32_t Width, Height; } VisionSize2i;
typedef struct VisionSize3d { double  Width, Height, Depth; } VisionSize3d;

/* top-left corner X, Y; width W; height H */
typedef struct VisionRect2i { int32_t X, Y, W, H; } VisionRect2i;
typedef struct VisionRect2f { float   X, Y, W, H; } VisionRect2f;
typedef struct VisionRect2d { double  X, Y, W, H; } VisionRect2d;

typedef struct VisionVec2d { double  X, Y; } VisionVec2d;
typedef struct VisionVec2f { float   X, Y; } VisionVec2f;
typedef struct VisionVec2i { int32_t X, Y; } VisionVec2i;
typedef struct VisionVec3d { double  X, Y, Z; } VisionVec3d;
typedef struct VisionVec3f { float   X, Y, Z; } VisionVec3f;
typedef struct VisionVec4d { double  X, Y, Z, W; } VisionVec4d;

/* plane A*x + B*y + C*z + D = 0 */
typedef struct VisionPlane { double A, B, C, D; } VisionPlane;

/* ---------------------------------------------------------------- 2D shapes */

/* rotated rectangle, OpenCV RotatedRect order: centre, full size, angle (degrees) */
typedef struct VisionRRect {
    VisionPoint2d center;
    VisionSize2d  size;
    double        angle;
} VisionRRect;

typedef struct VisionCircle {
    VisionPoint2d Center;
    double        Radius;
} VisionCircle;

/* ellipse: centre, full axes (Width, Height), angle (degrees), like cv::RotatedRect */
typedef struct VisionEllipse {
    VisionPoint2d Center;
    VisionSize2d  Size;
    double        Angle;
} VisionEllipse;

/* line through Point with direction angle Angle (degrees, as the 2D tools compute it) */
typedef struct VisionLine {
    VisionPoint2d Point;
    double        Angle;
} VisionLine;

typedef struct VisionLineSegment {
    VisionPoint2d StartPoint;
    VisionPoint2d EndPoint;
} VisionLineSegment;

/* polygon: `size` consecutive points. When native code fills one (getter, blob outer contour)
   the points stay owned by the native object. When managed code passes one in, the points are
   in memory the native side must copy (it does not own or free it). */
typedef struct VisionPolygonInt {
    VisionPoint2i* points;
    int32_t        size;
} VisionPolygonInt;

/* ---------------------------------------------------------------- matrices, calibration */

typedef struct VisionMat33d { double data[9];  } VisionMat33d;   /* row-major */
typedef struct VisionMat33f { float  data[9];  } VisionMat33f;   /* row-major */
typedef struct VisionMat44d { double data[16]; } VisionMat44d;   /* row-major */
/* extrinsic: 4x4 homogeneous transform, row-major */
typedef struct VisionExtrinsic { double data[16]; } VisionExtrinsic;

typedef struct VisionIntrinsicsDouble { double fx, fy, cx, cy; } VisionIntrinsicsDouble;
typedef struct VisionIntrinsics       { float  fx, fy, cx, cy; } VisionIntrinsics;
/* OpenCV order k1, k2, p1, p2, k3 */
typedef struct VisionDistcoeffs { double k1, k2, p1, p2, k3; } VisionDistcoeffs;

typedef struct VisionExtrinsicWithID {
    char            cameraID[64];
    VisionExtrinsic extrinsic;
} VisionExtrinsicWithID;

#define VISION_MULTICAM_MAX_CAMERAS 16
typedef struct VisionMultiCamExtrinsics {
    int32_t               camCount;     /* entries of camExtrinsics in use */
    VisionExtrinsicWithID camExtrinsics[VISION_MULTICAM_MAX_CAMERAS];
    VisionExtrinsic       groundExtrinsic;
} VisionMultiCamExtrinsics;

/* camera info attached to an image (image_get_perspective_camera_info fills it, returns 0) */
typedef struct VisionPerspectiveCameraInfo {
    int64_t                timestamp;
    char                   cameraID[64];
    VisionIntrinsicsDouble intrinsic;
    int32_t                intrinsicWidth;
    int32_t                intrinsicHeight;
    VisionExtrinsic        extrinsic;
} VisionPerspectiveCameraInfo;

/* ---------------------------------------------------------------- 3D primitives */

typedef struct VisionLine3d {
    VisionPoint3d point;
    VisionVec3d   vector;
} VisionLine3d;

typedef struct VisionLineSegment3d {
    VisionPoint3d startPoint;
    VisionPoint3d endPoint;
} VisionLineSegment3d;

typedef struct VisionSphere3d {
    VisionPoint3d center;
    double        radius;
} VisionSphere3d;

/* pose: Euler angles in degrees, then translation */
typedef struct VisionPose3d {
    VisionVec3d euler;
    VisionVec3d translation;
} VisionPose3d;

/* cylinder: axis along the pose's Z direction */
typedef struct VisionCylinder3d {
    VisionPose3d pose;
    double       radius;
    double       height;
} VisionCylinder3d;

/* circle in 3D (returned by intersectionPlaneSphere / intersectionPlaneCylinder):
   the circle's plane normal is the pose's Z direction */
typedef struct VisionCircle3d {
    VisionPose3d pose;
    double       radius;
} VisionCircle3d;

typedef struct VisionBoundingBox3d {
    VisionPoint3d minBound;
    VisionPoint3d maxBound;
} VisionBoundingBox3d;

/* oriented box: pose = box centre and orientation, size = full extent along pose X, Y, Z */
typedef struct VisionOrientedBoundingBox3d {
    VisionPose3d pose;
    VisionSize3d size;
} VisionOrientedBoundingBox3d;

/* ---------------------------------------------------------------- camera device */

typedef struct VisionDeviceNetInfo {
    char mac[32];
    char ip[32];
    char netmask[32];
    char gateway[32];
} VisionDeviceNetInfo;

/* type 4 = network interface */
typedef struct VisionDeviceInterfaceInfo {
    char                name[64];
    char                id[64];
    int32_t             type;
    VisionDeviceNetInfo netInfo;
} VisionDeviceInterfaceInfo;

/* TriggerMode is written by the caller before openCamera and read back after it */
typedef struct VisionDeviceBaseInfo {
    VisionDeviceInterfaceInfo iface;
    char    id[32];
    char    vendorName[32];
    char    modelName[32];
    char    firmwareVersion[32];
    char    buildHash[256];
    char    configVersion[256];
    char    reserved[256];
    int32_t TriggerMode;
    bool    TriggerVisible;
} VisionDeviceBaseInfo;

/* Camera_ConfigureComponent writes the chosen image modes back */
typedef struct VisionDeviceConfigureInfo {
    bool     depthEnable;
    bool     colorEnable;
    bool     irLeftEnable;
    bool     irRightEnable;
    bool     PointCloudEnable;
    bool     laserAutoCtrl;
    int32_t  triggerMode;
    uint32_t depthImageMode;
    uint32_t colorImageMode;
    int32_t  depthPower;
} VisionDeviceConfigureInfo;

typedef struct VisionEnumEntry {
    char     description[64];
    uint32_t value;
} VisionEnumEntry;

#define VISION_FEATURE_MAX_ENUM_ENTRIES 32
typedef struct VisionDeviceFeatureInfo {
    bool            isValid;
    uint8_t         accessMode;
    bool            writableAtRun;
    uint32_t        componentID;
    uint32_t        featureID;
    uint32_t        bindComponentID;
    uint32_t        bindFeatureID;
    int32_t         featureType;   /* En_FEATURE_TYPE: 0x1000 int, 0x2000 float, 0x3000 enum, 0x4000 bool, ... */
    float           min;
    float           max;
    float           step;
    float           def;
    float           curvalue;
    uint32_t        curUInt;
    char            name[64];
    int32_t         enumCount;     /* entries of enumEntries in use */
    VisionEnumEntry enumEntries[VISION_FEATURE_MAX_ENUM_ENTRIES];
} VisionDeviceFeatureInfo;

typedef struct VisionAEC_Roi_Data {
    bool     enable;
    uint32_t x, y, w, h;
} VisionAEC_Roi_Data;

typedef struct VisionFillHole_Data {
    bool    enabled;
    int32_t kSize;
    int32_t hSize;
} VisionFillHole_Data;

typedef struct VisionRemoveOutlier_Data {
    bool    enabled;
    int32_t spkSize;
} VisionRemoveOutlier_Data;

typedef struct VisionTimeDF_Data {
    bool    enabled;
    int32_t frameCount;
} VisionTimeDF_Data;

/* ---------------------------------------------------------------- tool results (existing C# files) */

/* Internal/VisionBlobResult.cs */
typedef struct VisionBlobItemResult {
    bool    IsInt;
    int32_t Key;
    double  Value;
} VisionBlobItemResult;

typedef struct VisionBlobResult {
    int32_t          imageIndex;
    int32_t          rectX;
    int32_t          rectY;
    int32_t          blobId;
    int32_t          label;
    int32_t          filtered;
    VisionPolygonInt _outContour;
    void*            _innerContours;     /* native vector of VisionPoint2i: all inner contours back to back */
    int32_t          _innerContoursNum;  /* > 0: inner contours present */
    void*            _innerIndexes;      /* native vector of int32: point count of each inner contour */
    int32_t          area;
    double           areaByCrossProduct;
    double           areaConvexHull;
    double           perimeter;
    double           perimeterConvexHull;
    VisionPoint2d    centroid;
    int32_t          holes;
    double           centroidDistanceMax;
    double           centroidDistanceMin;
    double           centroidDistanceMean;
    double           areaToPerimeterRatio;
    double           circularity;
    double           thinnessRatio;
    double           convexity;
    VisionRect2i     rect;
    VisionRRect      rrect;
    VisionCircle     circle;
    double           equalAreaCircleRadius;
    VisionEllipse    ellipse;
    double           ellipseMajorAxis;
    double           ellipseMinorAxis;
    VisionVec3d      feretDisVec;        /* X max, Y orthogonal, Z min Feret diameter */
    VisionPoint2i    feretPts[2];
} VisionBlobResult;

typedef struct VisionDepthImageHeightCalculatorResult {
    double  Mean;
    double  Median;
    double  Minimum;
    double  Maximum;
    double  LowTail;
    double  HighTail;
    double  MeanPlusStdDevMult;
    int32_t NumRegionBoundingBoxPixels;
    int32_t NumCarePixels;
    int32_t NumUsedPixels;
} VisionDepthImageHeightCalculatorResult;

/* Internal/VisionCaliperTool.cs */
typedef struct VisionCaliperToolProjectionRegion {
    double      direction;
    VisionRRect region;
} VisionCaliperToolProjectionRegion;

typedef struct VisionCaliperToolEdgePattern {
    bool    singleEdge;
    int32_t position1;
    int32_t polarity1;
    int32_t position2;
    int32_t polarity2;
} VisionCaliperToolEdgePattern;

typedef struct VisionCaliperToolEdgeResult {
    VisionPoint2d position;
    int32_t       polarity;
    double        contrast;
    double        score;
    double        width;
    double        contrastE1;
    void*         scoresKeys;    /* native vector of strings */
    void*         scoresValues;  /* native vector of doubles, parallel to scoresKeys */
} VisionCaliperToolEdgeResult;

/* Internal/VisionDepthImagePlaneEstimatorResult.cs */
typedef struct VisionDepthImagePlaneEstimatorResult {
    int32_t     num;
    double      sd;
    double      offSet;
    double      tilt;
    double      rotation;
    VisionVec3d normal;
    VisionPlane plane;
} VisionDepthImagePlaneEstimatorResult;

/* Internal/VisionDepthImageVolumeCalculatorToolResult.cs */
typedef struct VisionDepthImageVolumeCalculatorToolResult {
    double      volume;
    VisionVec3d boundingBox;
} VisionDepthImageVolumeCalculatorToolResult;

/* Internal/VisionHandEyeCalibResult.cs */
typedef struct VisionHandEyeCalibResult {
    VisionExtrinsic Ex;
} VisionHandEyeCalibResult;

/* Internal/VisionMultiCamCalibResult.cs */
typedef struct VisionMultiCamCalibResult {
    void*           camExtrinsicKeys;    /* native vector of strings (camera IDs) */
    void*           camExtrinsicValues;  /* native vector of VisionExtrinsic, parallel */
    VisionExtrinsic groundExtrinsic;
} VisionMultiCamCalibResult;

/* Internal/VisionPackageMeasureSingleResult.cs */
typedef struct VisionPackageMeasureSingleResult {
    int32_t       type;
    VisionRRect   rBoundingRect;
    VisionRRect   rOptimizedRect;
    VisionVec3d   boundingSize;
    VisionVec3d   optimizedSize;
    double        integeralVolume;
    VisionVec4d   safeDistance;
    double        frontSd;
    VisionPoint2d verts[4];
    double        headAngleH2L;
    VisionPoint2d pixelPoints[4];
    VisionPoint2d pixelPointsRGB[4];
    VisionPoint2d pixelPointsProj[4];
    VisionPoint2d realPoints[4];
    VisionPoint3d topCenter;
} VisionPackageMeasureSingleResult;

/* Internal/VisionPackageMeasureToolResult.cs */
typedef struct VisionBgResult {
    VisionPlane bgPlane;
    void*       bgDepth;   /* image handle or NULL */
    void*       bgColor;   /* image handle or NULL */
} VisionBgResult;

typedef struct Result_C {
    VisionExtrinsic C;
    VisionPoint2d   scaleXY;
    VisionPoint2d   projSafeVerts[4];
    VisionPlane     bgPlane;
    VisionSize2i    depthSize;
    void*           frontDepthMask;   /* image handle */
    void*           frontDepthImage;  /* image handle */
    void*           vec;              /* native vector of VisionPackageMeasureSingleResult */
} Result_C;

/* Internal/VisionPatternMatching2d.cs */
typedef struct VisionPM2dResult {
    VisionRRect   rRect;
    VisionPoint2d anchor;
    double        scale;
    double        angle;
    double        score;
    double        fineCoef;
} VisionPM2dResult;

typedef struct VisionPMAlignResult {
    double       score;
    double       x;
    double       y;
    double       scaleX;
    double       scaleY;
    double       angle;
    VisionRRect  rt;
    VisionMat33d pose;
} VisionPMAlignResult;

#ifdef __cplusplus
}
#endif
