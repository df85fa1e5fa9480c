/*
 * Wraps a native circle finder reached through an opaque handle: the constructor creates it, and
 * each property forwards straight to a native getter or setter, so nothing is cached in managed
 * code. Compute runs the search on an image and returns the fitted circle. It also appends the
 * found edges to the caller's list, grouped per caliper. The handle is freed once, by Dispose or
 * the finalizer, so members must be used before disposal.
 */
using BraviLio.Core;
using BraviLio.Internal;
using BraviLio.Internal.PInvoke;

namespace BraviLio.App;

public class FindCircle : IDisposable
{
    private IntPtr _ptr;

    public FindCircle() => _ptr = NativeMethods.FindCircle_new();

    public double ExpectedRadius
    {
        get => NativeMethods.FindCircle_getExpectedRadius(_ptr);
        set => NativeMethods.FindCircle_setExpectedRadius(_ptr, value);
    }

    public Point2f ExpectedCenter
    {
        get
        {
            // The getter zero-initializes an interop struct, lets the native call fill it by
            // reference, then converts it. The setter converts the other way.
            var point = new VisionPoint2f();
            NativeMethods.FindCircle_getExpectedCenter(_ptr, ref point);
            return point.ToPoint2f();
        }
        set => NativeMethods.FindCircle_setExpectedCenter(_ptr, new VisionPoint2f(value));
    }

    public double BeginAngle
    {
        get => NativeMethods.FindCircle_getBeginAngle(_ptr);
        set => NativeMethods.FindCircle_setBeginAngle(_ptr, value);
    }

    public double EndAngle
    {
        get => NativeMethods.FindCircle_getEndAngle(_ptr);
        set => NativeMethods.FindCircle_setEndAngle(_ptr, value);
    }

    public int CaliperNumber
    {
        get => NativeMethods.FindCircle_getCaliperNumber(_ptr);
        set => NativeMethods.FindCircle_setCaliperNumber(_ptr, value);
    }

    public Size2d CaliperSize
    {
        get
        {
            var size = new VisionSize2d();
            NativeMethods.FindCircle_getCaliperSize(_ptr, ref size);
            return size.ToSize2d();
        }
        set => NativeMethods.FindCircle_setCaliperSize(_ptr, new VisionSize2d(value));
    }

    public int CaliperDirection
    {
        get => NativeMethods.FindCircle_getCaliperDirection(_ptr);
        set => NativeMethods.FindCircle_setCaliperDirection(_ptr, value);
    }

    public CaliperToolEdgePattern ExpectedEdgeModel
    {
        get
        {
            var pattern = new VisionCaliperToolEdgePattern();
            NativeMethods.FindCircle_getExpectedEdgePattern(_ptr, ref pattern);
            return pattern.ToCaliperToolEdgePattern();
        }
        set => NativeMethods.FindCircle_setExpectedEdgePattern(_ptr, new VisionCaliperToolEdgePattern(value));
    }

    public int FilterSize
    {
        get => NativeMethods.FindCircle_getFilterSize(_ptr);
        set => NativeMethods.FindCircle_setFilterSize(_ptr, value);
    }

    public double ContrastThreshold
    {
        get => NativeMethods.FindCircle_getContrastThreshold(_ptr);
        set => NativeMethods.FindCircle_setContrastThreshold(_ptr, value);
    }

    public double ScoreThreshold
    {
        get => NativeMethods.FindCircle_getScoreThreshold(_ptr);
        set => NativeMethods.FindCircle_setScoreThreshold(_ptr, value);
    }

    /// <summary>
    /// The image goes in as its native handle. The circle comes back in a by-reference struct, and
    /// the edge data comes back in two native vectors.
    /// </summary>
    public Circle2d Compute(VisionImage img, ref List<List<CaliperToolEdgeResult>> results)
    {
        var error = new PcvlError();
        var circle = new VisionCircle();

        var vecResults = new VectorOfEdgeResult();
        var vecScores = new VectorOfInt32();
        NativeMethods.FindCircle_compute(
            _ptr,
            img.NativeImage(),
            ref circle,
            vecResults.RawPtr,
            vecScores.RawPtr,
            ref error);

        // The error struct is checked before either vector is read, so on failure a
        // VisionException is thrown and results is left unchanged.
        if (error.errorCode != 0)
            throw new VisionException(error);

        var array = vecResults.ToArray();
        var scores = vecScores.ToArray();
        var iter = 0;

        // vecResults holds every edge in one flat run, and each entry of vecScores is read as how
        // many of those edges form the next group. For counts [2, 0, 1] the loop appends [e0, e1],
        // [] and [e2], with iter walking the flat array.
        for (int i = 0, n = scores.Length; i < n; ++i)
        {
            var temp = new List<CaliperToolEdgeResult>();

            for (int j = 0; j < scores[i]; ++j)
            {
                temp.Add(array[iter].ToCaliperToolEdgeResult());
                ++iter;
            }

            // Groups go after whatever results already holds, because it is never cleared here.
            results.Add(temp);
        }

        return circle.ToCircle2d();
    }

    protected virtual void Dispose(bool disposing)
    {
        // disposedValue makes the native delete run at most once, whichever of Dispose or the
        // finalizer reaches it first.
        if (!disposedValue)
        {
            NativeMethods.FindCircle_delete(_ptr);
            disposedValue = true;
        }
    }

    #region IDisposable

    bool disposedValue;
    ~FindCircle() => Dispose(false);

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
    #endregion IDisposable
}
