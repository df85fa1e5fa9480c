/*
 * Fits the given Width and Height to the 1280 by 720 design ratio and stores two sizes that the
 * properties read. The properties stay 0 until Scale runs on a non-null object. The real size is
 * never larger than 1280 by 720, and the max size is the largest area of that ratio that fits.
 */
namespace BraviLio.Tool.UI.VisualDesigner.UI.Utils;

public class ScreenArea
{
    private double _width;
    private double _height;
    private double _maxHeight;
    private double _maxWidth;

    private readonly double _defDesignWidth = 1280d;
    private readonly double _defDesignHeight = 720d;

    public double RealWidth => _width;
    public double RealHeight => _height;

    public double MaxWidth => _maxWidth;
    public double MaxHeight => _maxHeight;

    public void Scale(dynamic obj)
    {
        #region 유동적으로 화면 크기에 따라 변형이 되는 코드

        if (obj is null) return;

        var ratio = obj.Width / obj.Height;

        // 폭은 기본 이하, 높이는 기본보다 큼
        if (obj.Width <= _defDesignWidth && obj.Height > _defDesignHeight)
        {
            _width = obj.Width;
            _height = _width / _defDesignWidth * _defDesignHeight;
            _maxWidth = obj.Width;
            _maxHeight = _maxWidth / _defDesignWidth * _defDesignHeight;
            return;
        }

        // 높이는 기본 이하, 폭은 기본보다 큼
        if (obj.Height <= _defDesignHeight && obj.Width > _defDesignWidth)
        {
            _height = obj.Height;
            _width = _height / _defDesignHeight * _defDesignWidth;
            _maxHeight = obj.Height;
            _maxWidth = _maxHeight / _defDesignHeight * _defDesignWidth;
            return;
        }

        // 폭과 높이 모두 기본보다 큼
        if (obj.Height > _defDesignHeight && obj.Width > _defDesignWidth)
        {
            _width = _defDesignWidth;
            _height = _defDesignHeight;
            // A ratio wider than the design makes height the limit; e.g. 2560 by 1080 gives a max
            // of 1920 by 1080.
            if (ratio > _defDesignWidth / _defDesignHeight)
            {
                _maxHeight = obj.Height;
                _maxWidth = _maxHeight / _defDesignHeight * _defDesignWidth;
                return;
            }

            _maxWidth = obj.Width;
            _maxHeight = _maxWidth / _defDesignWidth * _defDesignHeight;
            return;
        }

        _width = obj.Width;
        _height = _width / _defDesignWidth * _defDesignHeight;
        _maxWidth = obj.Width;
        _maxHeight = _maxWidth / _defDesignWidth * _defDesignHeight;

        // Both sides are within the design size here; e.g. 800 by 400 first gets height 450, which
        // is too tall, so it becomes 711.1 by 400.
        if (_height > obj.Height)
        {
            _height = obj.Height;
            _width = _height / _defDesignHeight * _defDesignWidth;
            _maxHeight = obj.Height;
            _maxWidth = _maxHeight / _defDesignHeight * _defDesignWidth;
        }

        #endregion
    }
}
