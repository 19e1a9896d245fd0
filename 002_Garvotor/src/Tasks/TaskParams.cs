/*
 * Holds argument bundles for tasks: an empty TaskParams, and generic forms that carry one, two,
 * three, five, seven or ten typed values. Each generic constructor copies its arguments into
 * public Item fields in the same order. The fields stay writable afterwards, so a receiver sees
 * any later change made through the same reference. None of the generic forms derives from the
 * empty TaskParams, so a variable of that type cannot hold them.
 */
namespace Garvotor.Tasks
{
    /// <summary>
    /// Empty form for tasks that take no arguments; it has no members to read.
    /// </summary>
    public class TaskParams
    {
    }

    /// <summary>
    /// Single-value bundle; Item1 is whatever the constructor got, including null for reference
    /// types.
    /// </summary>
    public class TaskParams<T1>
    {
        public T1 Item1;

        public TaskParams(T1 item1)
        {
            Item1 = item1;
        }
    }

    public class TaskParams<T1, T2>
    {
        public T1 Item1;
        public T2 Item2;

        public TaskParams(T1 item1, T2 item2)
        {
            Item1 = item1;
            Item2 = item2;
        }
    }

    public class TaskParams<T1, T2, T3>
    {
        public T1 Item1;
        public T2 Item2;
        public T3 Item3;

        public TaskParams(T1 item1, T2 item2, T3 item3)
        {
            Item1 = item1;
            Item2 = item2;
            Item3 = item3;
        }
    }

    public class TaskParams<T1, T2, T3, T4, T5>
    {
        public T1 Item1;
        public T2 Item2;
        public T3 Item3;
        public T4 Item4;
        public T5 Item5;

        public TaskParams(T1 item1, T2 item2, T3 item3, T4 item4, T5 item5)
        {
            Item1 = item1;
            Item2 = item2;
            Item3 = item3;
            Item4 = item4;
            Item5 = item5;
        }
    }

    public class TaskParams<T1, T2, T3, T4, T5, T6, T7>
    {
        public T1 Item1;
        public T2 Item2;
        public T3 Item3;
        public T4 Item4;
        public T5 Item5;
        public T6 Item6;
        public T7 Item7;

        public TaskParams(T1 item1, T2 item2, T3 item3, T4 item4, T5 item5, T6 item6, T7 item7)
        {
            Item1 = item1;
            Item2 = item2;
            Item3 = item3;
            Item4 = item4;
            Item5 = item5;
            Item6 = item6;
            Item7 = item7;
        }
    }

    public class TaskParams<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10>
    {
        public T1 Item1;
        public T2 Item2;
        public T3 Item3;
        public T4 Item4;
        public T5 Item5;
        public T6 Item6;
        public T7 Item7;
        public T8 Item8;
        public T9 Item9;
        public T10 Item10;

        public TaskParams(T1 item1, T2 item2, T3 item3, T4 item4, T5 item5, T6 item6, T7 item7, T8 item8, T9 item9, T10 item10)
        {
            Item1 = item1;
            Item2 = item2;
            Item3 = item3;
            Item4 = item4;
            Item5 = item5;
            Item6 = item6;
            Item7 = item7;
            Item8 = item8;
            Item9 = item9;
            Item10 = item10;
        }
    }
}
