/*
 * Wraps a native line finder through an opaque handle: the constructor creates it, and each
 * property forwards to a native getter or setter with no managed copy. Compute fits a line on an
 * image using the current settings. It returns that line and appends per-caliper edge lists to the
 * caller's list. The handle is freed once by Dispose or the finalizer, so members must be used
 * before disposal.
 */
using BraviLio.Core;
using BraviLio.Internal;
using BraviLio.Internal.PInvoke;

namespace BraviLio.App;

public class FindLine : IDisposable
{
    IntPtr _ptr;

    public FindLine() => _ptr = NativeMethods.FindLine_New1();

    public int CaliperNum
    {
        get => NativeMethods.FindLine_getCaliperNum(_ptr);
        set => NativeMethods.FindLine_setCaliperNum(_ptr, value);
    }

    /// <summary>
    /// ProjectionLength reads and writes the native value named CaliperLen, and SearchLength below
    /// maps to CaliperWidth, so the public and native names differ.
    /// </summary>
    public double ProjectionLength
    {
        get => NativeMethods.FindLine_getCaliperLen(_ptr);
        set => NativeMethods.FindLine_setCaliperLen(_ptr, value);
    }

    public double SearchLength
    {
        get => NativeMethods.FindLine_getCaliperWidth(_ptr);
        set => NativeMethods.FindLine_setCaliperWidth(_ptr, value);
    }

    public int SearchDirection
    {
        get => NativeMethods.FindLine_getSearchDirection(_ptr);
        set => NativeMethods.FindLine_setSearchDirection(_ptr, value);
    }

    public Point2d StartPoint
    {
        get
        {
            var pt = new VisionPoint2d();
            NativeMethods.FindLine_getStartPoint(_ptr, ref pt);

            return pt.ToPoint2d();
        }
        set => NativeMethods.FindLine_setStartPoint(_ptr, new VisionPoint2d(value));
    }

    public Point2d EndPoint
    {
        get
        {
            var pt = new VisionPoint2d();
            NativeMethods.FindLine_getEndPoint(_ptr, ref pt);

            return pt.ToPoint2d();
        }
        set => NativeMethods.FindLine_setEndPoint(_ptr, new VisionPoint2d(value));
    }

    public int FilterSize
    {
        get => NativeMethods.FindLine_getFilterSize(_ptr);
        set => NativeMethods.FindLine_setFilterSize(_ptr, value);
    }

    public double ContrastThreshold
    {
        get => NativeMethods.FindLine_getContrastThreshold(_ptr);
        set => NativeMethods.FindLine_setContrastThreshold(_ptr, value);
    }

    public double ScoreThreshold
    {
        get => NativeMethods.FindLine_getScoreThreshold(_ptr);
        set => NativeMethods.FindLine_setScoreThreshold(_ptr, value);
    }

    public CaliperToolEdgePattern ExpectedEdgeModel
    {
        get
        {
            var pat = new VisionCaliperToolEdgePattern();
            // The converted pattern comes from the value the native getter returns, not from pat
            // after the call.
            return NativeMethods.FindLine_getExpectedEdgeModel(_ptr, ref pat).ToCaliperToolEdgePattern();
        }
        set => NativeMethods.FindLine_setExpectedEdgeModel(_ptr, new VisionCaliperToolEdgePattern(value));
    }

    /// <summary>
    /// Sends the line struct by reference and two native vectors to the native search. A nonzero
    /// error code throws a VisionException before any output is read, leaving results unchanged.
    /// </summary>
    public Line2d Compute(VisionImage img, ref List<List<CaliperToolEdgeResult>> results)
    {
        var error = new PcvlError();
        var line = new VisionLine();

        var vecResults = new VectorOfEdgeResult();
        var vecScores = new VectorOfInt32();
        NativeMethods.FindLine_findLine(
            _ptr,
            img.NativeImage(),
            ref line,
            vecResults.RawPtr,
            vecScores.RawPtr,
            ref error);

        if (error.errorCode != 0)
            throw new VisionException(error);

        var array = vecResults.ToArray();
        var scores = vecScores.ToArray();
        var iter = 0;

        // Each count in vecScores takes that many edges, in order, from the flat vecResults array.
        // Counts [1, 3] give groups [e0] and [e1, e2, e3], appended after whatever results already
        // contains.
        for (int i = 0, n = scores.Length; i < n; ++i)
        {
            var temp = new List<CaliperToolEdgeResult>();

            for (int j = 0; j < scores[i]; ++j)
            {
                temp.Add(array[iter].ToCaliperToolEdgeResult());
                ++iter;
            }

            results.Add(temp);
        }

        return line.ToLine2d();
    }

    protected virtual void Dispose(bool disposing)
    {
        // The disposedValue guard keeps FindLine_delete to a single call however often Dispose is
        // invoked.
        if (!disposedValue)
        {
            NativeMethods.FindLine_delete(_ptr);
            disposedValue = true;
        }
    }

    #region IDisposable

    bool disposedValue;
    /// <summary>
    /// The finalizer covers callers that never dispose. Dispose() frees the handle eagerly and
    /// takes the object off the finalization queue.
    /// </summary>
    ~FindLine() => Dispose(false);

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
    #endregion IDisposable
}
