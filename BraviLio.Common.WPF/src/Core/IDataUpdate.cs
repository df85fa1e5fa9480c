/*
 * Implemented by tool view models that copy their tool's values back into their properties.
 */
namespace BraviLio.Common.WPF.Core
{
    public interface IDataUpdate
    {
        void Update();
    }
}
