/*
 * Degree-based 2D angle helpers. GetAngle gives a direction between two points, and GetAngle180
 * builds on GetAngle360 to normalize an angle.
 */
namespace BraviLio.Tool;

/// <summary>
/// 2D角度计算(单位:度).
/// </summary>
public static class AngleUtil
{
    /// <summary>
    /// 由点(x1,y1)指向点(x2,y2)的方向角,范围(-180,180].
    /// </summary>
    public static double GetAngle(double x1, double y1, double x2, double y2)
    {
        // Atan2 takes the y difference first and handles vertical directions; for example, (0,0)
        // to (0,1) gives π/2 radians, which is 90 degrees.
        return Math.Atan2(y2 - y1, x2 - x1) * 180.0 / Math.PI;
    }

    /// <summary>
    /// 角度规整到[0,360).
    /// </summary>
    public static double GetAngle360(double angle)
    {
        // C# % keeps the dividend's sign, so -90 stays -90 and is then shifted to 270, while 725
        // becomes 5.
        angle %= 360.0;
        if (angle < 0)
            angle += 360.0;
        return angle;
    }

    /// <summary>
    /// 角度规整到(-180,180].
    /// </summary>
    public static double GetAngle180(double angle)
    {
        // For example, 270 is already in [0,360), exceeds 180 and becomes -90.
        angle = GetAngle360(angle);
        if (angle > 180.0)
            angle -= 360.0;
        return angle;
    }
}
