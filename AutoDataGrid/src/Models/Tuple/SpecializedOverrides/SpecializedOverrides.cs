/*
 * Named, closed forms of SerializableTuple for recurring value shapes: a unit or type paired with
 * a value, the same with three range numbers, variants that pair a nested tuple with a list of
 * string choices, a collection with its Type, three-part ranges, and a value with its candidates.
 * Each class only forwards its constructors to the base tuple. Every class keeps a parameterless
 * constructor next to the full one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace AutoDataGrid.Models.Tuple.SpecializedOverrides
{
    // Named tuple shapes. Each is a distinct class, so each has its own entry in the row tables.
    [Serializable]
    public class UnitValue : SerializableTuple<string,double>
    {
        /// <summary>
        /// Leaves Item1 null and Item2 0.
        /// </summary>
        public UnitValue(){ }
        /// <summary>
        /// UnitValue("m", 2.5) gives Item1 "m" and Item2 2.5; the items follow the order of the
        /// name.
        /// </summary>
        public UnitValue(string a0,double a1) : base(a0,a1) { }
    }
    [Serializable]
    public class UnitValueRange : SerializableTuple<string,double,double,double>
    {
        public UnitValueRange(){ }
        /// <summary>
        /// Extends UnitValue with three more doubles, Item2 to Item4.
        /// </summary>
        public UnitValueRange(string a0,double a1,double a2,double a3) : base(a0,a1,a2,a3) { }
    }
    [Serializable]
    public class BaseValueUnit : SerializableTuple<double,string>
    {
        public BaseValueUnit(){ }
        /// <summary>
        /// The reverse order of UnitValue: the double is Item1 and the string is Item2.
        /// </summary>
        public BaseValueUnit(double a0,string a1) : base(a0,a1) { }
    }
    [Serializable]
    public class BaseValueRangeUnit : SerializableTuple<double,double,double,string>
    {
        public BaseValueRangeUnit(){ }
        /// <summary>
        /// The three doubles come first and the unit string is Item4.
        /// </summary>
        public BaseValueRangeUnit(double a0,double a1,double a2,string a3) : base(a0,a1,a2,a3) { }
    }
    [Serializable]
    public class TypeValue : SerializableTuple<int,double>
    {
        public TypeValue(){ }
        /// <summary>
        /// Uses an int type in place of the unit string of UnitValue.
        /// </summary>
        public TypeValue(int a0,double a1) : base(a0,a1) { }
    }
    [Serializable]
    public class TypeValueRange : SerializableTuple<int,double,double,double>
    {
        public TypeValueRange(){ }
        /// <summary>
        /// The int type is Item1, followed by three doubles.
        /// </summary>
        public TypeValueRange(int a0,double a1,double a2,double a3) : base(a0,a1,a2,a3) { }
    }
    [Serializable]
    public class BaseValueType : SerializableTuple<double,int>
    {
        public BaseValueType(){ }
        /// <summary>
        /// The double is Item1 and the int type is Item2.
        /// </summary>
        public BaseValueType(double a0,int a1) : base(a0,a1) { }
    }
    [Serializable]
    public class BaseValueRangeType : SerializableTuple<double,double,double,int>
    {
        public BaseValueRangeType(){ }
        /// <summary>
        /// Three doubles come first and the int type is Item4.
        /// </summary>
        public BaseValueRangeType(double a0,double a1,double a2,int a3) : base(a0,a1,a2,a3) { }
    }
    [Serializable]
    public class TypeUnitValue : SerializableTuple<int,string,double>
    {
        public TypeUnitValue(){ }
        /// <summary>
        /// Combines both keys: the int type, then the unit string, then the double.
        /// </summary>
        public TypeUnitValue(int a0,string a1,double a2) : base(a0,a1,a2) { }
    }
    [Serializable]
    public class TypeUnitValueRange : SerializableTuple<int,string,double,double,double>
    {
        public TypeUnitValueRange(){ }
        /// <summary>
        /// Uses all five slots: type, unit, then three doubles.
        /// </summary>
        public TypeUnitValueRange(int a0,string a1,double a2,double a3,double a4) : base(a0,a1,a2,a3,a4) { }
    }
    [Serializable]
    public class BaseValueTypeUnit : SerializableTuple<double,int,string>
    {
        public BaseValueTypeUnit(){ }
        /// <summary>
        /// The double comes first, then the int type, then the unit string.
        /// </summary>
        public BaseValueTypeUnit(double a0,int a1,string a2) : base(a0,a1,a2) { }
    }
    [Serializable]
    public class BaseValueRangeTypeUnit : SerializableTuple<double,double,double,int,string>
    {
        public BaseValueRangeTypeUnit(){ }
        /// <summary>
        /// Five items: three doubles, the int type and the unit string.
        /// </summary>
        public BaseValueRangeTypeUnit(double a0,double a1,double a2,int a3,string a4) : base(a0,a1,a2,a3,a4) { }
    }
    [Serializable]
    public class UnitValueVariants : SerializableTuple<SerializableTuple<string,double>,IEnumerable<string>>
    {
        public UnitValueVariants(){ }
        /// <summary>
        /// Item1 is a nested pair and Item2 is the list of string choices. Through the implicit
        /// conversion, a System.Tuple&lt;string,double&gt; can be passed as a0 directly.
        /// </summary>
        public UnitValueVariants(SerializableTuple<string,double> a0,IEnumerable<string> a1) : base(a0,a1) { }
    }
    [Serializable]
    public class UnitValueVariantsRange : SerializableTuple<SerializableTuple<string,double>,IEnumerable<string>,double,double>
    {
        public UnitValueVariantsRange(){ }
        /// <summary>
        /// Adds two doubles after the choices, as Item3 and Item4.
        /// </summary>
        public UnitValueVariantsRange(SerializableTuple<string,double> a0,IEnumerable<string> a1,double a2,double a3) : base(a0,a1,a2,a3) { }
    }
    [Serializable]
    public class BaseValueUnitVariants : SerializableTuple<SerializableTuple<double,string>,IEnumerable<string>>
    {
        public BaseValueUnitVariants(){ }
        /// <summary>
        /// The nested pair here is (double, string), the order of BaseValueUnit.
        /// </summary>
        public BaseValueUnitVariants(SerializableTuple<double,string> a0,IEnumerable<string> a1) : base(a0,a1) { }
    }
    [Serializable]
    public class BaseValueUnitVariantsRange : SerializableTuple<SerializableTuple<double,string>,IEnumerable<string>,double,double>
    {
        public BaseValueUnitVariantsRange(){ }
        /// <summary>
        /// Same as BaseValueUnitVariants, plus two doubles as Item3 and Item4.
        /// </summary>
        public BaseValueUnitVariantsRange(SerializableTuple<double,string> a0,IEnumerable<string> a1,double a2,double a3) : base(a0,a1,a2,a3) { }
    }
    [Serializable]
    public class TypeValueVariants : SerializableTuple<SerializableTuple<int,double>,IEnumerable<string>>
    {
        public TypeValueVariants(){ }
        /// <summary>
        /// The nested pair is (int, double), the order of TypeValue.
        /// </summary>
        public TypeValueVariants(SerializableTuple<int,double> a0,IEnumerable<string> a1) : base(a0,a1) { }
    }
    [Serializable]
    public class TypeValueVariantsRange : SerializableTuple<SerializableTuple<int,double>,IEnumerable<string>,double,double>
    {
        public TypeValueVariantsRange(){ }
        /// <summary>
        /// Same as TypeValueVariants, plus two doubles as Item3 and Item4.
        /// </summary>
        public TypeValueVariantsRange(SerializableTuple<int,double> a0,IEnumerable<string> a1,double a2,double a3) : base(a0,a1,a2,a3) { }
    }
    [Serializable]
    public class BaseValueTypeVariants : SerializableTuple<SerializableTuple<double,int>,IEnumerable<string>>
    {
        public BaseValueTypeVariants(){ }
        /// <summary>
        /// The nested pair is (double, int), the order of BaseValueType.
        /// </summary>
        public BaseValueTypeVariants(SerializableTuple<double,int> a0,IEnumerable<string> a1) : base(a0,a1) { }
    }
    [Serializable]
    public class BaseValueTypeVariantsRange : SerializableTuple<SerializableTuple<double,int>,IEnumerable<string>,double,double>
    {
        public BaseValueTypeVariantsRange(){ }
        /// <summary>
        /// Same as BaseValueTypeVariants, plus two doubles as Item3 and Item4.
        /// </summary>
        public BaseValueTypeVariantsRange(SerializableTuple<double,int> a0,IEnumerable<string> a1,double a2,double a3) : base(a0,a1,a2,a3) { }
    }
    [Serializable]
    public class TypeUnitValueVariants : SerializableTuple<SerializableTuple<int,string,double>,IEnumerable<string>>
    {
        public TypeUnitValueVariants(){ }
        /// <summary>
        /// The nested item is a three-item tuple (int, string, double), and the choices are Item2.
        /// </summary>
        public TypeUnitValueVariants(SerializableTuple<int,string,double> a0,IEnumerable<string> a1) : base(a0,a1) { }
    }
    [Serializable]
    public class TypeUnitValueVariantsRange : SerializableTuple<SerializableTuple<int,string,double>,IEnumerable<string>,double,double>
    {
        public TypeUnitValueVariantsRange(){ }
        /// <summary>
        /// Same as TypeUnitValueVariants, plus two doubles as Item3 and Item4.
        /// </summary>
        public TypeUnitValueVariantsRange(SerializableTuple<int,string,double> a0,IEnumerable<string> a1,double a2,double a3) : base(a0,a1,a2,a3) { }
    }
    [Serializable]
    public class BaseValueTypeUnitVariants : SerializableTuple<SerializableTuple<double,int,string>,IEnumerable<string>>
    {
        public BaseValueTypeUnitVariants(){ }
        /// <summary>
        /// The nested item is (double, int, string).
        /// </summary>
        public BaseValueTypeUnitVariants(SerializableTuple<double,int,string> a0,IEnumerable<string> a1) : base(a0,a1) { }
    }
    [Serializable]
    public class BaseValueTypeUnitVariantsRange : SerializableTuple<SerializableTuple<double,int,string>,IEnumerable<string>,double,double>
    {
        public BaseValueTypeUnitVariantsRange(){ }
        /// <summary>
        /// Same as BaseValueTypeUnitVariants, plus two doubles as Item3 and Item4.
        /// </summary>
        public BaseValueTypeUnitVariantsRange(SerializableTuple<double,int,string> a0,IEnumerable<string> a1,double a2,double a3) : base(a0,a1,a2,a3) { }
    }
    [Serializable]
    public class CollectionType : SerializableTuple<IEnumerable,Type>
    {
        public CollectionType(){ }
        /// <summary>
        /// Pairs an untyped sequence with a Type object; nothing here checks that the items are of
        /// that Type.
        /// </summary>
        public CollectionType(IEnumerable a0,Type a1) : base(a0,a1) { }
    }
    [Serializable]
    public class ValueRange<T> : SerializableTuple<T,T,T>
    {
        /// <summary>
        /// All three items share one type T.
        /// </summary>
        public ValueRange(){ }
        public ValueRange(T a,T b,T c):base(a,b,c){ }
    }
    [Serializable]
    public class ValueRangeInt : ValueRange<int>
    {
        /// <summary>
        /// Closed forms for int, uint, float, double, DateTime and double? give each range a
        /// non-generic class.
        /// </summary>
        public ValueRangeInt(){ }
        public ValueRangeInt(int a,int b,int c):base(a,b,c){ }
    }
    [Serializable]
    public class ValueRangeUInt : ValueRange<uint>
    {
        public ValueRangeUInt(){ }
        public ValueRangeUInt(uint a,uint b,uint c):base(a,b,c){ }
    }
    [Serializable]
    public class ValueRangeFloat : ValueRange<float>
    {
        public ValueRangeFloat(){ }
        public ValueRangeFloat(float a,float b,float c):base(a,b,c){ }
    }
    [Serializable]
    public class ValueRangeDouble : ValueRange<double>
    {
        public ValueRangeDouble(){ }
        public ValueRangeDouble(double a,double b,double c):base(a,b,c){ }
    }
    [Serializable]
    public class ValueRangeDateTime : ValueRange<DateTime>
    {
        public ValueRangeDateTime(){ }
        public ValueRangeDateTime(DateTime a,DateTime b,DateTime c):base(a,b,c){ }
    }
    [Serializable]
    public class ValueRangeDoubleNull : ValueRange<double?>
    {
        public ValueRangeDoubleNull(){ }
        /// <summary>
        /// Any of the three items may be null.
        /// </summary>
        public ValueRangeDoubleNull(double? a,double? b,double? c):base(a,b,c){ }
    }
    [Serializable]
    public class ValueVariants<T> : SerializableTuple<T, IEnumerable<T>>
    {
        public ValueVariants(){ }
        public ValueVariants(T a, IEnumerable<T> b):base(a,b){ }
        /// <summary>
        /// SelectedValue is a read-only view of Item1, so setting Item1 changes it. Nothing checks
        /// that it is one of the Item2 candidates.
        /// </summary>
        public T SelectedValue => Item1;
    }
    [Serializable]
    public class ValueVariantsInt : ValueVariants<int>
    {
        public ValueVariantsInt(){ }
        public ValueVariantsInt(int a, IEnumerable<int> b):base(a,b){ }
    }
    [Serializable]
    public class ValueVariantsString : ValueVariants<string>
    {
        public ValueVariantsString(){ }
        /// <summary>
        /// FormatConverterSettings uses this shape for units: the selected unit name plus the unit
        /// list of its type.
        /// </summary>
        public ValueVariantsString(string a, IEnumerable<string> b):base(a,b){ }
    }
    [Serializable]
    public class ValueVariantsObject : ValueVariants<object>
    {
        public ValueVariantsObject(){ }
        public ValueVariantsObject(object a, IEnumerable<object> b):base(a,b){ }
    }
    [Serializable]
    public class ValueVariantsFileSystemInfo : ValueVariants<FileSystemInfo>
    {
        public ValueVariantsFileSystemInfo(){ }
        /// <summary>
        /// FileSystemInfo is abstract, so the items are FileInfo or DirectoryInfo instances.
        /// </summary>
        public ValueVariantsFileSystemInfo(FileSystemInfo a, IEnumerable<FileSystemInfo> b):base(a,b){ }
    }
    [Serializable]
    public class ValueSwitchableVariants<T> : SerializableTuple<T, T[]>
    {
        public ValueSwitchableVariants(){ }
        /// <summary>
        /// Candidates are held in an array rather than an IEnumerable, and there is no
        /// SelectedValue alias.
        /// </summary>
        public ValueSwitchableVariants(T a, T[] b):base(a,b){ }
    }
    [Serializable]
    public class ValueSwitchableVariantsString : ValueSwitchableVariants<string>
    {
        public ValueSwitchableVariantsString(){ }
        /// <summary>
        /// String form of ValueSwitchableVariants; the candidates are Item2 as a string array.
        /// </summary>
        public ValueSwitchableVariantsString(string a, string[] b):base(a,b){ }
    }
    [Serializable]
    public class ValueSwitchableVariantsObject : ValueSwitchableVariants<object>
    {
        public ValueSwitchableVariantsObject(){ }
        /// <summary>
        /// Object form of ValueSwitchableVariants; the candidates are Item2 as an object array.
        /// </summary>
        public ValueSwitchableVariantsObject(object a, object[] b):base(a,b){ }
    }
}
