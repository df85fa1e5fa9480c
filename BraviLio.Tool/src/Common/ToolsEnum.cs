namespace BraviLio.Tool.Common;

/// <summary>
/// 图像格式(与 VisionImage.ImageFormat() 的取值相同).
/// </summary>
public enum En_MatType
{
	kMat8UC1 = 0,
	kMat16UC1 = 2,
	MatType_Depth = kMat16UC1,
	kMat32FC1 = 5,
	kMat8UC3 = 16,
	kMat32FC3 = 21,
}

/// <summary>
/// 颜色空间转换码(传给 ImageConvertor.ConvertImage).
/// </summary>
public enum En_ColorConversionCodes
{
	COLOR_BGR2GRAY = 6,
	COLOR_GRAY2BGR = 8,
	COLOR_COLORCVT_MAX = 143,
}

/// <summary>
/// 图像转换模式(界面下拉框序号).
/// </summary>
public enum En_ConvertMode
{
	None = 0,
	INVALID = None,
	Grey8 = 1,
}

/// <summary>
/// 区域模式(界面下拉框序号).
/// </summary>
public enum En_RegionMode
{
	None = 0,
	Rectangle = 1,
	Rect = Rectangle,
	Region = Rectangle,
}

/// <summary>
/// 计算坐标系.
/// </summary>
public enum En_SpaceNameMode
{
}

/// <summary>
/// 旋转中心.
/// </summary>
public enum En_PivotMode
{
}

/// <summary>
/// 图像尺寸修改模式(界面下拉框序号).
/// </summary>
public enum En_ImageResizeMode
{
	None = 0,
	Size = 1,
	Coefficient = 2,
}

/// <summary>
/// 深度渲染颜色类型(0 彩虹 1 蓝红 2 灰度).
/// </summary>
public enum En_DepthRender_OutputColorType
{
}

/// <summary>
/// 深度渲染颜色范围模式(0 绝对 1 动态).
/// </summary>
public enum En_DepthRender_ColorRangeMode
{
	ABS = 0,
}

/// <summary>
/// 卡尺寻边方向.
/// </summary>
public enum En_CaliperProjectionDirection
{
	INWARD = 0,
	向内 = INWARD,
	OUTWARD = 1,
	向外 = OUTWARD,
}

/// <summary>
/// 直线拟合距离类型.
/// </summary>
public enum En_DistanceTypes
{
	DIST_L2 = 2,
}

/// <summary>
/// 包裹类型.
/// </summary>
public enum IsBoxType
{
	OptimizeBox = 0,
}

/// <summary>
/// 是否客户端.
/// </summary>
public enum ClientFlag
{
	False = 0,
	True = 1,
}
