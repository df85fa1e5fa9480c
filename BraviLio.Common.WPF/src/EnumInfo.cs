/*
 * Pairs an integer ID with a display name; both properties stay writable after the constructor
 * sets them.
 */
namespace BraviLio.Common.WPF
{
    public class EnumInfo
    {
        public EnumInfo(int id, string name)
        {
            ID = id;
            Name = name;
        }

        public int ID { get; set; }
        public string Name { get; set; }
    }
}
