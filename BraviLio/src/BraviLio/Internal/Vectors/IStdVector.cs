/*
 * Common shape of the managed wrappers around native std::vector objects: the element count and
 * a managed copy of the elements.
 */
namespace BraviLio.Internal.Vectors
{
  public interface IStdVector<T>
  {
    int Size { get; }

    T[] ToArray();
  }
}
