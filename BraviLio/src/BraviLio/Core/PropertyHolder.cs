/*
 * Reads, writes and reports the type of a value reached from a root object through a dot-separated
 * path of property names and indexer segments such as Item[3] or Item[key], using reflection.
 * Nothing is cached: each access splits the path again and walks it against the object's current
 * state. Indexer segments try an int indexer before a string one, and when the root is a
 * FakePropertyTool the first segment is resolved through that tool. A missing member or null step
 * makes reads return null and writes do nothing.
 */
using System;
using System.Reflection;
using BraviLio.Tool;

namespace BraviLio.Core
{
    public class PropertyHolder
    {
        private readonly object _obj;
        private readonly string _propertyPath;
        public PropertyHolder(object obj, string propertyPath)
        {
            _obj = obj;
            this._propertyPath = propertyPath;
        }
        public object Value
        {
            get
            {
                return GetValueByPropertyPath();
            }
            set
            {
                SetValueByPropertyPath(value);
            }
        }
        public Type? PropertyType
        {
            get
            {
                return GetTypeByPropertyPath();
            }
        }
        /// <summary>
        /// Returns the indexer's declared element type, int indexer first; the bracketed value is
        /// never looked at, so Item[abc] on a List&lt;T&gt; still yields T.
        /// </summary>
        private static Type? GetIndexType(Type? currentType)
        {
            if (currentType == null)
            {
                return null;
            }

            var propertyInfo = currentType.GetProperty("Item", new[] { typeof(int) });
            if (propertyInfo != null)
            {
                return propertyInfo.PropertyType;
            }

            var propertyInfo2 = currentType.GetProperty("Item", new[] { typeof(string) });
            if (propertyInfo2 != null)
            {
                return propertyInfo2.PropertyType;
            }

            return null;
        }
        
        #region private
        private Type? GetTypeByPropertyPath()
        {
            // A string key containing '.' is split apart, so such keys cannot be addressed.
            // Example: on a BlobResult, FeretPoints.Item[0] steps to List<Point2i> and then to
            // Point2i through the int indexer.
            var segments = _propertyPath.Split('.');
            var currentType = _obj.GetType();

            for (int i = 0; i < segments.Length; i++)
            {
                var segment = segments[i];

                if (i == 0)
                {
                    if (_obj is FakePropertyTool fakePropertyTool)
                    {
                        currentType = fakePropertyTool.GetTypeForFakeProperty(segment);
                        if (currentType == null) return null;
                        continue;
                    }
                }

                if (segment.StartsWith("Item["))
                {
                    currentType = GetIndexType(currentType);
                }
                else
                {
                    currentType = currentType?.GetProperty(segment)?.PropertyType;
                }
                if (currentType == null)
                {
                    return null;
                }
            }

            return currentType;
        }

        /// <summary>
        /// Takes the text between the first '[' and the first ']': Item[12] gives indexS 4 and
        /// indexE 7, so Substring(5, 2) returns "12". Without a ']' the length is negative and
        /// Substring throws ArgumentOutOfRangeException.
        /// </summary>
        private static string ExtraIndexParameter(string path)
        {
            var indexS = path.IndexOf('[');
            var indexE = path.IndexOf(']');

            return path.Substring(indexS + 1, indexE - indexS - 1);
        }
        private static object? GetIndexValue(object? indexObject, string indexParameter)
        {
            if (indexObject == null)
            {
                return null;
            }
            var propertyInfo = indexObject.GetType().GetProperty("Item", new[] { typeof(int) });
            if (propertyInfo != null)
            {
                try
                {
                    // Indexer exceptions arrive wrapped in TargetInvocationException, hence the
                    // inner message in the log; a non-numeric key such as abc fails int.Parse here
                    // and returns null without trying a string indexer.
                    return propertyInfo.GetValue(indexObject, new object[] { int.Parse(indexParameter) });
                }
                catch (Exception e)
                {
                    Log.LogShow($"PropertyHolder.GetIndexValue Exception: {e.Message} | {e?.InnerException?.Message}");
                    return null;
                }
            }

            var propertyInfo2 = indexObject?.GetType().GetProperty("Item", new[] { typeof(string) });
            // Exceptions here are not caught: a missing Dictionary key surfaces as a
            // TargetInvocationException wrapping KeyNotFoundException.
            return propertyInfo2?.GetValue(indexObject, new object[] { indexParameter });
        }
        private static void SetIndexValue(object? indexObject, string indexParameter, object? value)
        {
            if (indexObject == null)
            {
                return;
            }
            var propertyInfo = indexObject.GetType().GetProperty("Item", new[] { typeof(int) });
            if (propertyInfo != null)
            {
                // Nothing is caught here: a non-numeric key or an index outside a List throws to
                // the caller.
                propertyInfo.SetValue(indexObject, value, new object[] { int.Parse(indexParameter) });
                return;
            }

            var propertyInfo2 = indexObject?.GetType().GetProperty("Item", new[] { typeof(string) });
            // For a Dictionary<string, T> the setter adds a missing key rather than failing.
            propertyInfo2?.SetValue(indexObject, value, new object[] { indexParameter });
        }
        private object? GetValueByPropertyPath()
        {
            var segments = _propertyPath.Split('.');
            object? currentObject = _obj;

            for (var i = 0; i < segments.Length; i++)
            {
                var segment = segments[i];

                if (i == 0)
                {
                    if (_obj is FakePropertyTool fakePropertyTool)
                    {
                        currentObject = fakePropertyTool.GetValueForFakeProperty(segment);
                        if (currentObject == null) return null;
                        continue;
                    }
                }

                if (segment.StartsWith("Item["))
                {
                    var index = ExtraIndexParameter(segment);
                    currentObject = GetIndexValue(currentObject, index);
                }
                else
                {
                    currentObject = currentObject?.GetType().GetProperty(segment)?.GetValue(currentObject);
                }

                // A null step ends the walk, so a null intermediate and a property whose value
                // really is null both give null.
                if (currentObject == null)
                {
                    return null;
                }
            }

            return currentObject;
        }

        private void SetValueByPropertyPath(object? value)
        {
            var segments = _propertyPath.Split('.');
            object? currentObject = _obj;

            for (var i = 0; i < segments.Length; i++)
            {
                var segment = segments[i];

                if (i == 0)
                {
                    if (_obj is FakePropertyTool fakePropertyTool)
                    {
                        // A one-segment path writes straight through the tool; otherwise the first
                        // value is read and the walk goes on even if it is null, the ?. operators
                        // below then turning the rest into no-ops.
                        if (i == segments.Length - 1)
                        {
                            fakePropertyTool.SetValueForFakeProperty(segment, value);
                            return;
                        }
                        currentObject = fakePropertyTool.GetValueForFakeProperty(segment);
                        continue;
                    }
                }

                if (segment.StartsWith("Item["))
                {
                    var index = ExtraIndexParameter(segment);
                    if (i == segments.Length - 1)
                    {
                        SetIndexValue(currentObject, index, value);
                        return;
                    }
                    currentObject = GetIndexValue(currentObject, index);
                }
                else
                {
                    var prop = currentObject?.GetType().GetProperty(segment);
                    if (i == segments.Length - 1)
                    {
                        // Only the last segment is set; SetValue throws ArgumentException for a
                        // value of the wrong type or a property without a setter.
                        prop?.SetValue(currentObject, value);
                        return;
                    }
                    currentObject = prop?.GetValue(currentObject);
                }
            }
        }
        #endregion
    }

}
