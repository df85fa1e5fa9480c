/*
 * Array/list conversions between interop point arrays and Core point lists.
 */
namespace BraviLio.Internal
{
  internal static class TypeConverter
  {
    /// <summary>
    /// Presets the capacity to ary.Length so adding never regrows the list; element i becomes entry
    /// i, and an empty array gives an empty list.
    /// </summary>
    public static List<Core.Point2i> Point2iAryToList(VisionPoint2i[] ary)
    {
      var result = new List<Core.Point2i>(ary.Length);
      for (int i = 0; i < ary.Length; ++i)
        result.Add(ary[i].ToPoint2i());
      return result;
    }

    public static List<Core.Point2f> Point2fAryToList(VisionPoint2f[] ary)
    {
      var result = new List<Core.Point2f>(ary.Length);
      for (int i = 0; i < ary.Length; ++i)
        result.Add(ary[i].ToPoint2f());
      return result;
    }

    /// <summary>
    /// Reverse direction: sizes the array to list.Count and fills it index by index, so an empty
    /// list gives a zero-length array.
    /// </summary>
    public static VisionPoint2d[] Point2d_ListToAry(List<Core.Point2d> list)
    {
      var result = new VisionPoint2d[list.Count];
      for (int i = 0; i < list.Count; ++i)
        result[i] = new VisionPoint2d(list[i]);
      return result;
    }
  }
}
