/*
 * Internal enum naming the three possible outcomes of comparing a left value with a right one.
 */
namespace MelmeLin.Transport
{
    internal enum ComparisonResult
    {
        LeftGreaterRight,
        LeftLessRight,
        LeftEqualRight
    }
}
