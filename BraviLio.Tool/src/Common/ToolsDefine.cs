using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace BraviLio.Tool.Common;

/// <summary>
/// XXX相关公用定义.
/// </summary>
public static class ToolsDefine
{
	/// <summary>
	/// Document路器.
	/// </summary>
	static public string APPDocumentPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "\\" + Util.ProductName;

	/// <summary>
	/// 图像转换字典.
	/// </summary>
	static public Dictionary<En_MatType, En_ColorConversionCodes[]> ImageConvertDictionary = new Dictionary<En_MatType, En_ColorConversionCodes[]>
	{
		{ En_MatType.kMat8UC1, new En_ColorConversionCodes[] { En_ColorConversionCodes.COLOR_COLORCVT_MAX, En_ColorConversionCodes.COLOR_GRAY2BGR } },
		{ En_MatType.kMat8UC3, new En_ColorConversionCodes[] { En_ColorConversionCodes.COLOR_BGR2GRAY, En_ColorConversionCodes.COLOR_COLORCVT_MAX } },
	};

	/// <summary>
	///提示给用户的平面的默认大小.
	/// </summary>
	public static readonly double DefaultPlanePreviewSize = 10.0;


	/// <summary>
	/// 多相机标定最少需要的图像数量.
	/// </summary>
	public static readonly uint MinimumCalibImagesNumber_MultiCam = 8;

	/// <summary>
	/// 手眼标定最少需要的图像数量.
	/// </summary>
	public static readonly uint MinimumCalibImagesNumber_HandEye = 8;
}
