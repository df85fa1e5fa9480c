/*
 * Wraps a Type as a selectable pin type and shows its short Name, without the namespace.
 */
using System;

namespace BraviLio.Tool.UI.Common
{
    /// <summary>
    /// 可选的引脚类型：类型及其显示名
    /// </summary>
    public class SystemType
    {
        public SystemType(Type type)
        {
            Type = type;
        }

        public Type Type { get; }

        public string Description => Type.Name;
    }
}
