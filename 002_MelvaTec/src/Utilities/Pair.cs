/*
 * A pair of two public, writable fields, First and Second, set by the constructor.
 */
namespace MelvaTec.Utilities
{
    public class Pair<T1, T2>
    {
        public T1 First;
        public T2 Second;

        public Pair(T1 first, T2 second)
        {
            First = first;
            Second = second;
        }
    }
}
