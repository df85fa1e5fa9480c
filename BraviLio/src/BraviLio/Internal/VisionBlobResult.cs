/*
 * Mirrors the blob-analysis native records and the depth-image height statistics, and converts
 * them into Core result objects. For blobs, scalars and nested shapes copy straight across. Inner
 * contours are rebuilt from two native vectors, a flat point list and a per-contour point count. A
 * caller-supplied list of statistic codes selects which values also appear as keyed items. The
 * height-calculator record is a plain copy of its statistics and pixel counts.
 */
using System.Runtime.InteropServices;

namespace BraviLio.Internal
{
  /// <summary>
  /// Key-value pair for one blob statistic, with IsInt set when Value holds a whole number.
  /// </summary>
  [Serializable]
  [StructLayout(LayoutKind.Sequential)]
  internal struct VisionBlobItemResult
  {
    /// <summary>
    /// I1 marshals the bool as one signed byte instead of the four-byte default, which keeps Key
    /// and Value at their native offsets.
    /// </summary>
    [MarshalAs(UnmanagedType.I1)]
    public bool IsInt;
    public Int32 Key;
    public double Value;

    public VisionBlobItemResult()
    {
      IsInt = false;
      Key = 0;
      Value = 0;
    }
  }

  /// <summary>
  /// Native blob record in exact field order. The inner contours live outside the struct behind two
  /// pointers, and _innerContoursNum tells the conversion whether to read them.
  /// </summary>
  [Serializable]
  [StructLayout(LayoutKind.Sequential)]
  internal struct VisionBlobResult
  {
		/// <summary>
		/// [in]  입력 영상의 인덱스, (ex) Cam4Rgb의 3, Cam4Depth의 경우 1
		/// </summary>
		public Int32 imageIndex;
		/// <summary>
		/// rectX and rectY start at -1 in the constructor, and a converted result reports -1 if
		/// native code never fills them.
		/// </summary>
		public Int32 rectX;					/// Basalt.Vision.Internal.Tool.BlobAnalysis::RectTopLeftX
		public Int32 rectY;					/// Basalt.Vision.Internal.Tool.BlobAnalysis::RectTopLeftY
		public Int32 blobId;
		public Int32 label;					/// Basalt.Vision.Internal.Tool.BlobAnalysis::Label;
		public Int32 filtered;				/// Basalt.Vision.Internal.Tool.BlobAnalysis::Filtered;

    public VisionPolygonInt _outContour;    /// Basalt.Vision.Internal.Tool.BlobAnalysis::OutContour;
    /// <summary>
    /// Flat list of every inner-contour point, with all contours placed back to back. _innerIndexes
    /// holds how many points each contour takes, so both are needed to split the list.
    /// </summary>
    public IntPtr _innerContours;           /// VectorOfPoint **
    /// <summary>
    /// The conversion uses only its sign: a value above zero turns on contour reading, while the
    /// number of contours built comes from the length of _innerIndexes.
    /// </summary>
    public int _innerContoursNum;
    public IntPtr _innerIndexes;            /// VectorOfInt **
    public Int32 area;					        /// Basalt.Vision.Internal.Tool.BlobAnalysis::Area;
    public double areaByCrossProduct;		/// Basalt.Vision.Internal.Tool.BlobAnalysis::AreaByCrossProduct;
    public double areaConvexHull;			  /// Basalt.Vision.Internal.Tool.BlobAnalysis::AreaConvexHull;
    public double perimeter;				    /// Basalt.Vision.Internal.Tool.BlobAnalysis::Perimeter;
    public double perimeterConvexHull;		/// Basalt.Vision.Internal.Tool.BlobAnalysis::PerimeterConvexHull;
    /// <summary>
    /// One point carries both centroid coordinates; the conversion splits it into CentroidX and
    /// CentroidY.
    /// </summary>
    public VisionPoint2d centroid;		    /// Basalt.Vision.Internal.Tool.BlobAnalysis::CentroidX;

    public Int32 holes;						        /// Basalt.Vision.Internal.Tool.BlobAnalysis::Holes;
		public double centroidDistanceMax;		/// Basalt.Vision.Internal.Tool.BlobAnalysis::CentroidDistanceMax;
		public double centroidDistanceMin;		/// Basalt.Vision.Internal.Tool.BlobAnalysis::CentroidDistanceMin;
		public double centroidDistanceMean;		/// Basalt.Vision.Internal.Tool.BlobAnalysis::CentroidDistanceMean;
		public double areaToPerimeterRatio;		/// Basalt.Vision.Internal.Tool.BlobAnalysis::AreaToPerimeterRatio;
    public double circularity;				    /// Basalt.Vision.Internal.Tool.BlobAnalysis::Circularity;
    public double thinnessRatio;			    /// Basalt.Vision.Internal.Tool.BlobAnalysis::ThinnessRatio;
    public double convexity;				      /// Basalt.Vision.Internal.Tool.BlobAnalysis::Convexity;
    /// <summary>
    /// Axis-aligned box used for the top-left, size and derived center outputs; rrect and circle
    /// likewise split into per-coordinate outputs.
    /// </summary>
    public VisionRect2i rect;				      /// Basalt.Vision.Internal.Tool.BlobAnalysis::RectCenterX;
    public VisionRRect rrect;				      /// Basalt.Vision.Internal.Tool.BlobAnalysis::RRectCenterX;
    public VisionCircle circle;			      /// Basalt.Vision.Internal.Tool.BlobAnalysis::CircleCenterX;
    public double equalAreaCircleRadius;	/// Basalt.Vision.Internal.Tool.BlobAnalysis::EqualAreaCircleRadius;
    public VisionEllipse ellipse;			    /// Basalt.Vision.Internal.Tool.BlobAnalysis::EllipseCenterX;
    public double ellipseMajorAxis;			  /// Basalt.Vision.Internal.Tool.BlobAnalysis::EllipseMajorAxis;
    public double ellipseMinorAxis;			  /// Basalt.Vision.Internal.Tool.BlobAnalysis::EllipseMinorAxis;

    /// <summary>
    /// Three Feret diameters packed in one vector: as the conversion maps them, X is the maximum, Y
    /// the orthogonal and Z the minimum.
    /// </summary>
    public VisionVec3d feretDisVec;		    /// Basalt.Vision.Internal.Tool.BlobAnalysis::FeretMaxDiameter;
    /// <summary>
    /// Two endpoints stored inline in the record, so the managed array must have exactly two
    /// elements when marshalled.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, ArraySubType = UnmanagedType.Struct, SizeConst = 2)]
    public VisionPoint2i[] feretPts;		  /// Basalt.Vision.Internal.Tool.BlobAnalysis::FeretPoints x2, C# array로 처리함

    /// <summary>
    /// Allocating feretPts here matters because the native layout expects two inline points. Arrays
    /// of this struct made with new[] skip this constructor and start with feretPts null.
    /// </summary>
    public VisionBlobResult()
    {
      imageIndex = 0;
      rectX = -1;
      rectY = -1;
      blobId = 0;
      label = 0;
      filtered = 0;
      _outContour = new VisionPolygonInt();
      _innerContours = IntPtr.Zero;
      _innerContoursNum = 0;
      _innerIndexes = IntPtr.Zero;
      area = 0;
      areaByCrossProduct = 0.0;
      areaConvexHull = 0.0;
	  perimeter = 0.0;
	  perimeterConvexHull = 0.0;
	  centroid = new VisionPoint2d();

	  holes = 0;
	  centroidDistanceMax = 0.0;
	  centroidDistanceMin = 0.0;
	  centroidDistanceMean = 0.0;
	  areaToPerimeterRatio = 0.0;
	  circularity = 0.0;
	  thinnessRatio = 0.0;
	  convexity = 0.0;
	  rect = new VisionRect2i();
	  rrect = new VisionRRect();
	  circle = new VisionCircle();
	  equalAreaCircleRadius = 0.0;
	  ellipse = new VisionEllipse();
	  ellipseMajorAxis = 0.0;
	  ellipseMinorAxis = 0.0;

	  feretDisVec = new VisionVec3d();
      feretPts = new VisionPoint2i[2];
	}

    /// <summary>
    /// Builds a Core.BlobResult in three passes: copy scalars and shapes, rebuild inner contours,
    /// then emit one keyed item per requested statistic code in outputs. The items read from the
    /// already filled result, so the copy steps must come first. outputs must not be null.
    /// </summary>
    public Core.BlobResult ToBlobResult(List<int> outputs)
    {
      var result = new Core.BlobResult();

      result.ImageIndex = imageIndex;
      result.RectX = rectX;
      result.RectY = rectY;
      result.BlobId = blobId;
      result.Label = label;
      result.Filtered = filtered;
      result.OutContour = _outContour.ToPolygon2i();
      // With no inner contours, the native pointers are not read at all and InnerContours keeps
      // whatever Core.BlobResult starts with. Otherwise InnerContours is cleared first so only
      // native contours remain.
      if (_innerContoursNum > 0)
      {
        result.InnerContours.Clear();
        // The counts array decides how many contours are built and how many points each one takes.
        var innerContourSizeArray = new PInvoke.VectorOfInt32(_innerIndexes).ToArray();
        var innerContourPointsArray = new PInvoke.VectorOfPoint(_innerContours).ToArray();
        // Running cursor into the flat point list that carries over between contours. For example,
        // counts 3 and 2 give contour 0 points 0 to 2 and contour 1 points 3 to 4, leaving
        // pointIndex at 5.
        int pointIndex = 0;
        for (int i = 0, stop = innerContourSizeArray.Length; i < stop; ++i)
        {
          var innerContourPointSize = innerContourSizeArray[i];
          var innerContour = new Core.Polygon2i();
          for (int j = 0; j < innerContourPointSize; ++j)
          {
            innerContour.Data.Add(innerContourPointsArray[pointIndex].ToPoint2i());
            pointIndex++;
          }
          result.InnerContours.Add(innerContour);
        }
      }
      result.Area = area;
      result.AreaByCrossProduct = areaByCrossProduct;
      result.AreaConvexHull = areaConvexHull;
      result.Perimeter = perimeter;
      result.PerimeterConvexHull = perimeterConvexHull;
      result.CentroidX = centroid.X;
      result.CentroidY = centroid.Y;

      result.Holes = holes;
      result.CentroidDistanceMax = centroidDistanceMax;
      result.CentroidDistanceMin = centroidDistanceMin;
      result.CentroidDistanceMean = centroidDistanceMean;
      result.AreaToPerimeterRatio = areaToPerimeterRatio;
      result.Circularity = circularity;
      result.ThinnessRatio = thinnessRatio;
      result.Convexity = convexity;
      // Top-left comes straight from rect. The center adds half the width and height, so X 10 with
      // W 40 gives RectCenterX 30.
      result.RectTopLeftX = rect.X;
      result.RectTopLeftY = rect.Y;
      result.RectCenterX = rect.X + rect.W / 2;
      result.RectCenterY = rect.Y + rect.H / 2;
      result.RectWidth = rect.W;
      result.RectHeight = rect.H;
      // The rotated rectangle, circle and ellipse each split into center coordinates, size or
      // radius, and angle. The ellipse axes come from separate fields, not from the ellipse
      // struct.
      result.RRectCenterX = rrect.center.X;
      result.RRectCenterY = rrect.center.Y;
      result.RRectWidth = rrect.size.Width;
      result.RRectHeight = rrect.size.Height;
      result.RRectAngle = rrect.angle;
      result.CircleCenterX = circle.Center.X;
      result.CircleCenterY = circle.Center.Y;
      result.CircleRadius = circle.Radius;
      result.EqualAreaCircleRadius = equalAreaCircleRadius;
      result.EllipseCenterX = ellipse.Center.X;
      result.EllipseCenterY = ellipse.Center.Y;
      result.EllipseMajorAxis = ellipseMajorAxis;
      result.EllipseMinorAxis = ellipseMinorAxis;
      result.EllipseAngle = ellipse.Angle;

      result.FeretMaxDiameter = feretDisVec.X;
      result.FeretOrthogonalDiameter = feretDisVec.Y;
      result.FeretMinDiameter = feretDisVec.Z;
      // Converts the two inline endpoints into a list through the shared TypeConverter helper.
      result.FeretPoints = Internal.TypeConverter.Point2iAryToList(feretPts);

      result.ItemResults = new List<Core.BlobItemResult>();
      var stdTypes = outputs;
      // Items follow the order of outputs, and a code listed twice yields two items.
      for (int i = 0; i < stdTypes.Count; ++i)
      {
        var item = new Core.BlobItemResult();
        item.Key = stdTypes[i];
        // IsInt starts false, and only the area and hole-count cases set it true, matching their
        // integer native fields.
        item.IsInt = false;
        // Casts the raw code to FilterBlobStdType. A code that matches no case skips assignment,
        // so the item keeps whatever Value Core.BlobItemResult starts with and IsInt false, yet it
        // is still added.
        switch ((Tool.FilterBlobStdType)item.Key)
        {
          // Area is stored as a whole number natively, so its item is flagged as integer; for
          // example, area 1520 gives Value 1520.0 with IsInt true.
          case Tool.FilterBlobStdType.kStdArea:
            item.Value = result.Area;
            item.IsInt = true;
            break;
          case Tool.FilterBlobStdType.kStdAreaByCrossproduct:
            item.Value = result.AreaByCrossProduct;
            break;
          case Tool.FilterBlobStdType.kStdAreaConvexHull:
            item.Value = result.AreaConvexHull;
            break;
          case Tool.FilterBlobStdType.kStdPerimeter:
            item.Value = result.Perimeter;
            break;
          case Tool.FilterBlobStdType.kStdPerimeterConvexHull:
            item.Value = result.PerimeterConvexHull;
            break;
          case Tool.FilterBlobStdType.kStdCentroidX:
            item.Value = result.CentroidX;
            break;
          case Tool.FilterBlobStdType.kStdCentroidY:
            item.Value = result.CentroidY;
            break;
          case Tool.FilterBlobStdType.kStdHoles:
            item.Value = result.Holes;
            item.IsInt = true;
            break;
          case Tool.FilterBlobStdType.kStdCentroidDistanceMax:
            item.Value = result.CentroidDistanceMax;
            break;
          case Tool.FilterBlobStdType.kStdCentroidDistanceMin:
            item.Value = result.CentroidDistanceMin;
            break;
          case Tool.FilterBlobStdType.kStdCentroidDistanceMean:
            item.Value = result.CentroidDistanceMean;
            break;
          case Tool.FilterBlobStdType.kStdAreaToPerimeterRatio:
            item.Value = result.AreaToPerimeterRatio;
            break;
          case Tool.FilterBlobStdType.kStdCircularity:
            item.Value = result.Circularity;
            break;
          case Tool.FilterBlobStdType.kStdThinnessRatio:
            item.Value = result.ThinnessRatio;
            break;
          case Tool.FilterBlobStdType.kStdConvexity:
            item.Value = result.Convexity;
            break;
          case Tool.FilterBlobStdType.kStdRectTopLeftX:
            item.Value = result.RectTopLeftX;
            break;
          case Tool.FilterBlobStdType.kStdRectTopLeftY:
            item.Value = result.RectTopLeftY;
            break;
          case Tool.FilterBlobStdType.kStdRectCenterX:
            item.Value = result.RectCenterX;
            break;
          case Tool.FilterBlobStdType.kStdRectCenterY:
            item.Value = result.RectCenterY;
            break;
          case Tool.FilterBlobStdType.kStdRectWidth:
            item.Value = result.RectWidth;
            break;
          case Tool.FilterBlobStdType.kStdRectHeight:
            item.Value = result.RectHeight;
            break;
          case Tool.FilterBlobStdType.kStdRRectCenterX:
            item.Value = result.RRectCenterX;
            break;
          case Tool.FilterBlobStdType.kStdRRectCenterY:
            item.Value = result.RRectCenterY;
            break;
          case Tool.FilterBlobStdType.kStdRRectWidth:
            item.Value = result.RRectWidth;
            break;
          case Tool.FilterBlobStdType.kStdRRectHeight:
            item.Value = result.RRectHeight;
            break;
          case Tool.FilterBlobStdType.kStdRRectAngle:
            item.Value = result.RRectAngle;
            break;
          case Tool.FilterBlobStdType.kStdCircleCenterX:
            item.Value = result.CircleCenterX;
            break;
          case Tool.FilterBlobStdType.kStdCircleCenterY:
            item.Value = result.CircleCenterY;
            break;
          case Tool.FilterBlobStdType.kStdCircleRadius:
            item.Value = result.CircleRadius;
            break;
          case Tool.FilterBlobStdType.kStdEqualAreaCircleRadius:
            item.Value = result.EqualAreaCircleRadius;
            break;
          case Tool.FilterBlobStdType.kStdEllipseCenterX:
            item.Value = result.EllipseCenterX;
            break;
          case Tool.FilterBlobStdType.kStdEllipseCenterY:
            item.Value = result.EllipseCenterY;
            break;
          case Tool.FilterBlobStdType.kStdEllipseMajorAxis:
            item.Value = result.EllipseMajorAxis;
            break;
          case Tool.FilterBlobStdType.kStdEllipseMinorAxis:
            item.Value = result.EllipseMinorAxis;
            break;
          case Tool.FilterBlobStdType.kStdEllipseAngle:
            item.Value = result.EllipseAngle;
            break;
          case Tool.FilterBlobStdType.kStdFeretMaxDiameter:
            item.Value = result.FeretMaxDiameter;
            break;
          case Tool.FilterBlobStdType.kStdFeretOrthogonalDiammter:
            item.Value = result.FeretOrthogonalDiameter;
            break;
          case Tool.FilterBlobStdType.kStdFeretMinDiamter:
            item.Value = result.FeretMinDiameter;
            break;
        }
        result.ItemResults.Add(item);
      }
      return result;
    }
  }

  /// <summary>
  /// Height statistics over a depth-image region, copied field for field under identical names. The
  /// three pixel counts are ints and come after the seven doubles in the native layout.
  /// </summary>
  [StructLayout(LayoutKind.Sequential)]
  internal struct VisionDepthImageHeightCalculatorResult
  {
    public double Mean;				 /// Basalt.Vision.Internal.Tool.DepthImageHeightCalculatorTool::Mean
    public double Median;			 /// Basalt.Vision.Internal.Tool.DepthImageHeightCalculatorTool::Median
								     
    public double Minimum;			 /// Basalt.Vision.Internal.Tool.DepthImageHeightCalculatorTool::Minimum
    public double Maximum;			 /// Basalt.Vision.Internal.Tool.DepthImageHeightCalculatorTool::Maximum
								     
    public double LowTail;			 /// Basalt.Vision.Internal.Tool.DepthImageHeightCalculatorTool::LowTail
    public double HighTail;			 /// Basalt.Vision.Internal.Tool.DepthImageHeightCalculatorTool::HighTail
								     
    public double MeanPlusStdDevMult;/// Basalt.Vision.Internal.Tool.DepthImageHeightCalculatorTool::MeanPlusStdDevMult

    public int NumRegionBoundingBoxPixels;     /// Basalt.Vision.Internal.Tool.DepthImageHeightCalculatorTool::NumRegionBoundingBoxPixels
    public int NumCarePixels;        /// Basalt.Vision.Internal.Tool.DepthImageHeightCalculatorTool::NumCarePixels
    public int NumUsedPixels;        /// Basalt.Vision.Internal.Tool.DepthImageHeightCalculatorTool::NumUsedPixels

    /// <summary>
    /// All statistics and counts start at zero, so an unfilled record converts to an all-zero
    /// result.
    /// </summary>
    public VisionDepthImageHeightCalculatorResult()
    {
      Mean = 0.0;
      Median = 0.0;
      Minimum = 0.0;
      Maximum = 0.0;
      LowTail = 0.0;
      HighTail = 0.0;
      MeanPlusStdDevMult = 0.0;
      NumRegionBoundingBoxPixels = 0;
      NumCarePixels = 0;
      NumUsedPixels = 0;
    }

    public Core.DepthImageHeightCalculatorResult ToDepthImageHeightCalculatorResult()
    {
      return new Core.DepthImageHeightCalculatorResult
      {
        Mean = Mean,
        Median = Median,
        Minimum = Minimum,
        Maximum = Maximum,
        LowTail = LowTail,
        HighTail = HighTail,
        MeanPlusStdDevMult = MeanPlusStdDevMult,
        NumRegionBoundingBoxPixels = NumRegionBoundingBoxPixels,
        NumCarePixels = NumCarePixels,
        NumUsedPixels = NumUsedPixels
      };
    }
  }
}
