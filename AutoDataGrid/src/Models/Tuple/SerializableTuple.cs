/*
 * Mutable tuples of two to five items. Each has a parameterless constructor and settable items, so
 * a serializer can create an instance and then fill it, which System.Tuple's read-only items do
 * not allow. An implicit conversion copies the items of a System.Tuple of the same arity, and a
 * null tuple converts to null. Conversion goes only in that direction; nothing here converts back
 * to System.Tuple.
 */
using System;

namespace AutoDataGrid.Models.Tuple
{
    /// <summary>A tuple with settable items, for XML serialization; converts implicitly from System.Tuple.</summary>
    [Serializable]
    public class SerializableTuple<T1,T2>
    {
        /// <summary>
        /// Leaves both items at their defaults, for example null and 0 for
        /// SerializableTuple&lt;string,int&gt;.
        /// </summary>
        public SerializableTuple() { }
        public SerializableTuple(T1 item1, T2 item2) { Item1 = item1; Item2 = item2; }
        public T1 Item1 { get; set; }
        public T2 Item2 { get; set; }
        /// <summary>
        /// Lets a System.Tuple be passed wherever this type is expected, such as the constructors
        /// of the named shapes.
        /// </summary>
        public static implicit operator SerializableTuple<T1,T2>(System.Tuple<T1,T2> t)
        {
            // Items are copied by assignment, so reference items are shared with the source tuple,
            // not cloned.
            return t == null ? null : new SerializableTuple<T1,T2>(t.Item1, t.Item2);
        }
    }
    /// <summary>A tuple with settable items, for XML serialization; converts implicitly from System.Tuple.</summary>
    [Serializable]
    public class SerializableTuple<T1,T2,T3>
    {
        /// <summary>
        /// Same pattern as the pair, with a third item.
        /// </summary>
        public SerializableTuple() { }
        public SerializableTuple(T1 item1, T2 item2, T3 item3) { Item1 = item1; Item2 = item2; Item3 = item3; }
        public T1 Item1 { get; set; }
        public T2 Item2 { get; set; }
        public T3 Item3 { get; set; }
        /// <summary>
        /// A null System.Tuple gives null here too, not an instance with default items.
        /// </summary>
        public static implicit operator SerializableTuple<T1,T2,T3>(System.Tuple<T1,T2,T3> t)
        {
            return t == null ? null : new SerializableTuple<T1,T2,T3>(t.Item1, t.Item2, t.Item3);
        }
    }
    /// <summary>A tuple with settable items, for XML serialization; converts implicitly from System.Tuple.</summary>
    [Serializable]
    public class SerializableTuple<T1,T2,T3,T4>
    {
        /// <summary>
        /// Same pattern with four items.
        /// </summary>
        public SerializableTuple() { }
        public SerializableTuple(T1 item1, T2 item2, T3 item3, T4 item4) { Item1 = item1; Item2 = item2; Item3 = item3; Item4 = item4; }
        public T1 Item1 { get; set; }
        public T2 Item2 { get; set; }
        public T3 Item3 { get; set; }
        public T4 Item4 { get; set; }
        public static implicit operator SerializableTuple<T1,T2,T3,T4>(System.Tuple<T1,T2,T3,T4> t)
        {
            return t == null ? null : new SerializableTuple<T1,T2,T3,T4>(t.Item1, t.Item2, t.Item3, t.Item4);
        }
    }
    /// <summary>A tuple with settable items, for XML serialization; converts implicitly from System.Tuple.</summary>
    [Serializable]
    public class SerializableTuple<T1,T2,T3,T4,T5>
    {
        /// <summary>
        /// Five items is the largest arity these tuples offer.
        /// </summary>
        public SerializableTuple() { }
        public SerializableTuple(T1 item1, T2 item2, T3 item3, T4 item4, T5 item5) { Item1 = item1; Item2 = item2; Item3 = item3; Item4 = item4; Item5 = item5; }
        public T1 Item1 { get; set; }
        public T2 Item2 { get; set; }
        public T3 Item3 { get; set; }
        public T4 Item4 { get; set; }
        public T5 Item5 { get; set; }
        /// <summary>
        /// Copies all five items in order; Item5 maps to Item5.
        /// </summary>
        public static implicit operator SerializableTuple<T1,T2,T3,T4,T5>(System.Tuple<T1,T2,T3,T4,T5> t)
        {
            return t == null ? null : new SerializableTuple<T1,T2,T3,T4,T5>(t.Item1, t.Item2, t.Item3, t.Item4, t.Item5);
        }
    }
}
