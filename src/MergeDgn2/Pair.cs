namespace MergeDgn2
{
    //a <path and targetdgnfile> pair; the form holds such pairs but reads no member of them yet
    public class Pair<T1, T2>
    {
    }
}
