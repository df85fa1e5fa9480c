/*
 * Interface languages that have a string dictionary. CN and EN are other spellings of the same
 * two values; ToString gives the full names, which the studio's language menu uses as tags.
 */
namespace BraviLio.Common.WPF.Core.Theme
{
    public enum LanguageType
    {
        Chinese = 0,
        English = 1,
        CN = Chinese,
        EN = English,
    }
}
