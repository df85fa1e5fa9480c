/*
 * Writes an object graph to a file with BinaryFormatter and reads one back; a load returns
 * whatever graph the file holds, so callers cast the result.
 */
using System.Runtime.Serialization.Formatters.Binary;

namespace BraviLio.Serialization
{
    /// <summary>
    /// 项目与工具的二进制序列化（BinaryFormatter）
    /// </summary>
    public static class BasaltSerializer
    {
#pragma warning disable SYSLIB0011
        public static void SaveObjectToFile(object obj, string path)
        {
            // File.Create truncates an existing file, so a save replaces its previous content.
            using var stream = File.Create(path);
            new BinaryFormatter().Serialize(stream, obj);
        }

        public static object LoadObjectFromFile(string path)
        {
            using var stream = File.OpenRead(path);
            return new BinaryFormatter().Deserialize(stream);
        }
#pragma warning restore SYSLIB0011
    }
}
