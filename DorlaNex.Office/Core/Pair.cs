/*
 * Holds two untyped values that can be replaced after construction; callers cast First and Second
 * back to their types.
 */
namespace DorlaNex.Core
{
    /// <summary>
    /// 二つの値の組
    /// </summary>
    public class Pair
    {
        public Pair(object first, object second)
        {
            First = first;
            Second = second;
        }

        public object First { get; set; }

        public object Second { get; set; }
    }
}
