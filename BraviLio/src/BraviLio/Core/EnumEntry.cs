/*
 * Pairs the display text for one choice of an enum-type camera feature with its uint value.
 */
namespace BraviLio.Core
{
    /// <summary>
    /// 相机枚举型特性的一个可选项：描述与取值
    /// </summary>
    [Serializable]
    public class EnumEntry
    {
        /// <summary>
        /// Initialized to string.Empty, so the parameterless constructor never leaves it null.
        /// </summary>
        public string Description = string.Empty;
        public uint Value;

        public EnumEntry()
        {
        }

        public EnumEntry(string description, uint value)
        {
            Description = description;
            Value = value;
        }
        public override string ToString()
        {
            // Returns Description alone, so the numeric Value does not appear in the text.
            return Description;
        }
    }
}
