/*
 * Defines sample objects whose properties cover many value shapes: plain scalars, a colour, an
 * enum, dates, value-plus-bounds triples, unit or type pairs, current-value-plus-choices tuples,
 * file and directory entries, collections and an untyped object. XmlSerializableExampleData fills
 * its fields in its constructor with fixed or random values. While its depth counter is below
 * _maxDepth, it also nests ExampleData children built with the incremented depth. Some setters
 * write more than one field: Int also updates Uint, and Double also updates Float and DoubleRange.
 * ReadOnlyExampleData derives from ExampleData and exposes inherited protected fields through
 * getter-only properties.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using AutoDataGrid.ViewModels;
using AutoDataGrid.Models.Tuple;

namespace AutoDataGrid.ExampleData
{
    /// <summary>
    /// Holds one sample value per property, each in a protected field so subclasses can read it
    /// directly; the setters store values without validation except where noted.
    /// </summary>
    [Serializable]
    public class XmlSerializableExampleData : BaseViewModel
    {
        /// <summary>
        /// Depth limit for nesting: children are created only while the constructor's incremented
        /// argument is below this value.
        /// </summary>
        public const int _maxDepth = 4;

        /// <summary>
        /// Passes _maxDepth itself, so the traced result is Depth 4 with the argument incremented
        /// to 5; 5 &lt; 4 is false, so Items and Collection become empty arrays and AnyObject stays
        /// null.
        /// </summary>
        public XmlSerializableExampleData() : this(_maxDepth)
        {
        }

        /// <summary>
        /// The zero initializer is always overwritten by the constructor, which stores its argument
        /// here.
        /// </summary>
        protected int _depth = 0;
        /// <summary>
        /// The argument counts nesting depth. For example, new XmlSerializableExampleData(0) gets
        /// Depth 0 and builds its children with 1.
        /// </summary>
        public XmlSerializableExampleData(int i) : base()
        {
            // Post-increment stores the caller's value in _depth and leaves i one higher, so every
            // child built below receives depth + 1.
            _depth = i++;
            
            _bool = true;
            // Random.Next excludes its upper bound, so the value lies in -20..19.
            _int = _random.Next(-20, 20);
            // Next(20) yields 0..19, so the cast to uint never sees a negative number.
            _uint = (uint)_random.Next(20);
            _float = (float)Math.PI;
            _double = Math.PI;
            _dateTime = DateTime.UtcNow;
            // Each channel is drawn from 0..254, and FromArgb with three arguments sets alpha to
            // 255, so the colour is opaque.
            _color = Color.FromArgb(_random.Next(255), _random.Next(255), _random.Next(255));
            // Item1 is the current value and Item2/Item3 are the bounds, the same layout the
            // Double setter relies on; Next(-5, 7) gives -5..6, which stays inside -5 and 7.
            _intRange = new Tuple<int, int, int>(_random.Next(-5, 7), -5, 7);
            // Next(4, 21) gives 4..20, within the stored bounds 4 and 21.
            _uintRange = new Tuple<uint, uint, uint>((uint)_random.Next(4, 21), 4, 21);
            _floatRange = new Tuple<float, float, float>((float)(Math.PI / 2.0), (float)-Math.PI, (float)Math.PI);
            _doubleRange = new Tuple<double, double, double>(Math.PI / 2.0, -Math.PI, Math.PI);
            // DateTime.UtcNow is read three times, so the value and the ±10-year bounds come from
            // slightly different instants.
            _dateTimeRange = new Tuple<DateTime, DateTime, DateTime>(DateTime.UtcNow, DateTime.UtcNow.AddYears(-10), DateTime.UtcNow.AddYears(10));
            _string = @"sample text";
            // Unit name first, then a random magnitude in [0, 50).
            _unitValue = new SerializableTuple<string, double>("in", _random.NextDouble() * 50.0);
            // Unit, then a value in [0, 2π), then the bounds 0 and 2π.
            _unitValueRange = new SerializableTuple<string, double, double, double>("rad", _random.NextDouble() * Math.PI * 2.0, 0, Math.PI * 2.0);
            // Same data as UnitValue with the order reversed: value first, unit last.
            _valueInnerUnit = new SerializableTuple<double,string>(_random.NextDouble() * 50.0, "in");
            _valueInnerRangeInnerUnit = new SerializableTuple<double, double, double, string>(_random.NextDouble() * Math.PI * 2.0, 0, Math.PI * 2.0, "rad");
            // Item1 is the current unit/value pair; Item2 lists text alternatives for that value.
            _unitValueVariants = new SerializableTuple<SerializableTuple<string,double>, IEnumerable<string>>(new Tuple<string, double>("mm", 15.35) , new List<string>
                {
                    "13.35 mm",
                    "17.78 cm",
                    "0.71 km"
                });
            // Adds two bounds (0 and 2π) after the current pair and the text alternatives.
            _unitValueVariantsRange = new SerializableTuple<SerializableTuple<string, double>, IEnumerable<string>, double, double>(new Tuple<string, double>("rad", 5.35), new List<string>
                {
                    "250 grad",
                    "17.78 cm",
                    "8 rad",
                    "7.879876 °",
                    "7.879 °"
                }, 0, Math.PI * 2.0);
            // An int type code takes the place that the unit string fills in UnitValue.
            _typeValue = new SerializableTuple<int, double>(1, 125.23);
            _typeValueRange = new SerializableTuple<int, double, double, double>(2, 3.23, 0, Math.PI * 2.0);
            _valueInnerType = new SerializableTuple<double,int>(125.23, 1);
            _valueInnerRangeInnerType = new SerializableTuple<double, double, double, int>(3.23, 0, Math.PI * 2.0, 2);
            // A string array satisfies IEnumerable<string> just as the List does for the unit
            // variants.
            _typeValueVariants = new SerializableTuple<SerializableTuple<int, double>, IEnumerable<string>>(new Tuple<int, double>(1, 125.23) , new string[]
                {
                    "125.23 m"
                });
            _typeValueVariantsRange = new SerializableTuple<SerializableTuple<int, double>, IEnumerable<string>, double, double>(new Tuple<int, double>(2, 3.23), new string[]
                {
                    "3.23 rad"
                }, 0, Math.PI * 2.0);
            // The current value 5 is stored separately from the list of choices and does not
            // appear in it.
            _intEditableVariants = new SerializableTuple<int, IEnumerable<int>>(5, new List<int> { 3, 8, -2, 17, 35, -21 });
            _stringEditableVariants = new SerializableTuple<string, IEnumerable<string>>("abc", new List<string>
                {
                    "def",
                    "ghi",
                    "jkl"
                });
            // Constructing FileInfo does not touch the disk, so the files need not exist.
            // List<FileInfo> fits IEnumerable<FileSystemInfo> through interface covariance.
            _fileInfoVariants = new SerializableTuple<FileSystemInfo, IEnumerable<FileSystemInfo>>(new FileInfo("sample.txt"), new List<FileInfo>
                {
                    new FileInfo("sample.txt"),
                    new FileInfo("sample2.txt")
                });
            // The same covariance lets a List<DirectoryInfo> stand in for
            // IEnumerable<FileSystemInfo>.
            _directoryInfoVariants = new SerializableTuple<FileSystemInfo, IEnumerable<FileSystemInfo>>(new DirectoryInfo(@"C:\"), new List<DirectoryInfo>
                {
                    new DirectoryInfo(@"C:\"),
                    new DirectoryInfo(@"C:\Users")
                });
            // The current value is a boxed double, and the choices mix a string, a double and an
            // enum member.
            _objectVariants = new SerializableTuple<object, IEnumerable<object>>((object)(12.5), new List<object>
                                                                             {
                                                                                 "abc",
                                                                                 12.5,
                                                                                 SampleEnum.Value3
                                                                             });
            // A string[] is accepted as object[] through array covariance. Storing a non-string
            // element into it later throws ArrayTypeMismatchException.
            _objectSwitchableVariants = new SerializableTuple<object, object[]>((object)"abc", new string[]{
                                                                                                                          "abc",
                                                                                                                          "def",
                                                                                                                          "ghi"
                                                                                                                      });
            // Items and Collection are set to the same array instance, so a change made through
            // one shows in the other. Three ExampleData children are built only while i <
            // _maxDepth.
            _items = _collection = i < _maxDepth  ? new[] { new ExampleData(i), new ExampleData(i), new ExampleData(i) } : new ExampleData[] { };
            // The array is empty, so the Type item is the only record of the intended element
            // type.
            _typedCollection = new Tuple<System.Collections.IEnumerable, Type>(new ExampleData[] { }, typeof(ExampleData));
            _enum = SampleEnum.Value2;
            // Follows the same depth rule as Items: one more ExampleData, or null once the limit
            // is reached.
            _anyObject = i < _maxDepth ? (object)new ExampleData(i) : null;
        }

        /// <summary>
        /// Read-only, because _depth is set only by the constructor.
        /// </summary>
        public int Depth { get { return _depth; } }


        protected bool _bool;
        public bool Boolean { get { return _bool; } set { _bool = value; } }

        protected int _int;
        /// <summary>
        /// Also sets Uint to the magnitude, so Int = -7 gives Uint 7. Math.Abs throws
        /// OverflowException for int.MinValue, and in that case neither field changes.
        /// </summary>
        public int Int { get { return _int; } set { _int = value; _uint = (uint)Math.Abs(_int);} }

        protected uint _uint;
        public uint Uint { get { return _uint; } set { _uint = value; } }

        protected float _float;
        public float Float { get { return _float; } set { _float = value; } }

        protected double _double;
        /// <summary>
        /// Setting Double narrows the value into Float and replaces DoubleRange with a new tuple.
        /// Item2 and Item3 (the bounds) are kept and the new value goes into Item1, the range's
        /// value slot.
        /// </summary>
        public double Double { get { return _double; } set { _double = value; _float = (float)_double; 
            // Reads the bounds from the current _doubleRange, so that field must already be
            // non-null, as the constructor ensures.
            _doubleRange = new Tuple<double, double, double>(_double, _doubleRange.Item2, _doubleRange.Item3); } }

        protected Color _color;
        public Color Color { get { return _color; } set { _color = value; } }

        protected string _string;
        public string String { get { return _string; } set { _string = value; } }

        protected SampleEnum _enum;
        public SampleEnum Enum { get { return _enum; } set { _enum = value; } }

        protected SerializableTuple<string, double> _unitValue;

        public SerializableTuple<string, double> UnitValue { get { return _unitValue; } set { _unitValue = value; } }

        protected SerializableTuple<string, double, double, double> _unitValueRange;

        public SerializableTuple<string, double, double, double> UnitValueRange { get { return _unitValueRange; } set { _unitValueRange = value; } }

        protected SerializableTuple<double, string> _valueInnerUnit;

        public SerializableTuple<double, string> ValueInnerUnit { get { return _valueInnerUnit; } set { _valueInnerUnit = value; } }

        protected SerializableTuple<double, double, double, string> _valueInnerRangeInnerUnit;

        public SerializableTuple<double, double, double, string> ValueInnerRangeInnerUnit { get { return _valueInnerRangeInnerUnit; } set { _valueInnerRangeInnerUnit = value; } }


        protected SerializableTuple<SerializableTuple<string, double>, IEnumerable<string>> _unitValueVariants;
        public SerializableTuple<SerializableTuple<string, double>, IEnumerable<string>> UnitValueVariants { get { return _unitValueVariants; } set { _unitValueVariants = value; } }

        protected SerializableTuple<SerializableTuple<string, double>, IEnumerable<string>, double, double> _unitValueVariantsRange;
        public SerializableTuple<SerializableTuple<string, double>, IEnumerable<string>, double, double> UnitValueVariantsRange { get { return _unitValueVariantsRange; } set { _unitValueVariantsRange = value; } }


        protected SerializableTuple<int, double> _typeValue;
        public SerializableTuple<int, double> TypeValue { get { return _typeValue; } set { _typeValue = value; } }

        protected SerializableTuple<int, double, double, double> _typeValueRange;
        public SerializableTuple<int, double, double, double> TypeValueRange { get { return _typeValueRange; } set { _typeValueRange = value; } }

        
        protected SerializableTuple<double, int> _valueInnerType;

        public SerializableTuple<double, int> ValueInnerType { get { return _valueInnerType; } set { _valueInnerType = value; } }

        protected SerializableTuple<double, double, double, int> _valueInnerRangeInnerType;

        public SerializableTuple<double, double, double, int> ValueInnerRangeInnerType { get { return _valueInnerRangeInnerType; } set { _valueInnerRangeInnerType = value; } }

        protected SerializableTuple<SerializableTuple<int, double>, IEnumerable<string>> _typeValueVariants;
        public SerializableTuple<SerializableTuple<int, double>, IEnumerable<string>> TypeValueVariants { get { return _typeValueVariants; } set { _typeValueVariants = value; } }

        protected SerializableTuple<SerializableTuple<int, double>, IEnumerable<string>, double, double> _typeValueVariantsRange;
        public SerializableTuple<SerializableTuple<int, double>, IEnumerable<string>, double, double> TypeValueVariantsRange { get { return _typeValueVariantsRange; } set { _typeValueVariantsRange = value; } }
        
        protected SerializableTuple<int, IEnumerable<int>> _intEditableVariants;
        public SerializableTuple<int, IEnumerable<int>> IntEditableVariants { get { return _intEditableVariants; } set { _intEditableVariants = value; } }

        protected SerializableTuple<string, IEnumerable<string>> _stringEditableVariants;
        public SerializableTuple<string, IEnumerable<string>> StringEditableVariants { get { return _stringEditableVariants; } set { _stringEditableVariants = value; } }

        protected SerializableTuple<FileSystemInfo, IEnumerable<FileSystemInfo>> _fileInfoVariants;
        public SerializableTuple<FileSystemInfo, IEnumerable<FileSystemInfo>> FileInfoVariants { get { return _fileInfoVariants; } set { _fileInfoVariants = value; } }

        protected SerializableTuple<FileSystemInfo, IEnumerable<FileSystemInfo>> _directoryInfoVariants;
        public SerializableTuple<FileSystemInfo, IEnumerable<FileSystemInfo>> DirectoryInfoVariants { get { return _directoryInfoVariants; } set { _directoryInfoVariants = value; } }

        protected SerializableTuple<object, object[]> _objectSwitchableVariants;
        /// <summary>
        /// The property name differs from its field name (_objectSwitchableVariants).
        /// </summary>
        public SerializableTuple<object, object[]> SwitchableVariants { get { return _objectSwitchableVariants; } set { _objectSwitchableVariants = value; } }

        protected SerializableTuple<object, IEnumerable<object>> _objectVariants;
        /// <summary>
        /// The property name differs from its field name (_objectVariants).
        /// </summary>
        public SerializableTuple<object, IEnumerable<object>> Variants { get { return _objectVariants; } set { _objectVariants = value; } }

        protected DateTime _dateTime;
        public DateTime DateTime { get { return _dateTime; } set { _dateTime = value; } }

        protected SerializableTuple<int, int, int> _intRange;
        public SerializableTuple<int, int, int> IntRange { get { return _intRange; } set { _intRange = value; } }

        protected SerializableTuple<uint, uint, uint> _uintRange;
        public SerializableTuple<uint, uint, uint> UintRange { get { return _uintRange; } set { _uintRange = value; } }

        protected SerializableTuple<float, float, float> _floatRange;
        public SerializableTuple<float, float, float> FloatRange { get { return _floatRange; } set { _floatRange = value; } }

        protected SerializableTuple<double, double, double> _doubleRange;
        /// <summary>
        /// Replacing this tuple changes the bounds that the Double setter carries forward on its
        /// next call.
        /// </summary>
        public SerializableTuple<double, double, double> DoubleRange { get { return _doubleRange; } set { _doubleRange = value; } }

        protected SerializableTuple<DateTime, DateTime, DateTime> _dateTimeRange;
        public SerializableTuple<DateTime, DateTime, DateTime> DateTimeRange { get { return _dateTimeRange; } set { _dateTimeRange = value; } }

        /// <summary>
        /// After construction this refers to the same array as _collection; a later set on either
        /// property breaks that link.
        /// </summary>
        protected System.Collections.IEnumerable _items;
        public System.Collections.IEnumerable Items { get { return _items; } set { _items = value; } }

        protected System.Collections.IEnumerable _collection;
        public System.Collections.IEnumerable Collection { get { return _collection; } set { _collection = value; } }

        /// <summary>
        /// Pairs a collection with an explicit element type that is kept even when the collection
        /// is empty.
        /// </summary>
        protected SerializableTuple<System.Collections.IEnumerable, Type> _typedCollection;
        public SerializableTuple<System.Collections.IEnumerable, Type> TypedCollection { get { return _typedCollection; } set { _typedCollection = value; } }

        protected object _anyObject;
        public object AnyObject { get { return _anyObject; } set { _anyObject = value; } }

        /// <summary>
        /// One Random shared by all instances, so nested children built in quick succession draw
        /// from a single sequence instead of separately seeded ones.
        /// </summary>
        static protected Random _random = new Random();

    }


    /// <summary>
    /// Exposes values held in protected fields inherited from ExampleData, and declares no setters
    /// of its own.
    /// </summary>
    [Serializable]
    public class ReadOnlyExampleData : ExampleData
    {
        /// <summary>
        /// Delegates all field initialisation to ExampleData's parameterless constructor.
        /// </summary>
        public ReadOnlyExampleData() : base()
        {
        }

        /// <summary>
        /// Each property here has only a getter that returns the inherited field.
        /// </summary>
        public bool Boolean { get { return _bool; } }

        public int Int { get { return _int; } }

        public uint Uint { get { return _uint; } }

        public float Float { get { return _float; } }

        public double Double { get { return _double; } }

        public Color Color { get { return _color; } }

        public string String { get { return _string; } }

        public SampleEnum Enum { get { return _enum; } }

        /// <summary>
        /// The field is returned through a Tuple-typed property, so callers see Tuple members only.
        /// </summary>
        public Tuple<string, double> UnitValue { get { return _unitValue; } }

        public Tuple<string, double, double, double> UnitValueRange { get { return _unitValueRange; } }

        public Tuple<double, string> ValueInnerUnit { get { return _valueInnerUnit; } }

        public Tuple<double, double, double, string> ValueInnerRangeInnerUnit { get { return _valueInnerRangeInnerUnit; } }

        /// <summary>
        /// Both the outer and the nested pair are typed as Tuple here.
        /// </summary>
        public Tuple<Tuple<string, double>, IEnumerable<string>> UnitValueVariants { get { return _unitValueVariants; } }
        public Tuple<Tuple<string, double>, IEnumerable<string>, double, double> UnitValueVariantsRange { get { return _unitValueVariantsRange; } }

        public Tuple<int, double> TypeValue { get { return _typeValue; } }

        public Tuple<int, double, double, double> TypeValueRange { get { return _typeValueRange; } }

        public Tuple<double, int> ValueInnerType { get { return _valueInnerType; } }

        public Tuple<double, double, double, int> ValueInnerRangeInnerType { get { return _valueInnerRangeInnerType; } }

        public Tuple<Tuple<int, double>, IEnumerable<string>> TypeValueVariants { get { return _typeValueVariants; } }

        public Tuple<Tuple<int, double>, IEnumerable<string>, double, double> TypeValueVariantsRange { get { return _typeValueVariantsRange; } }

        public Tuple<int, IEnumerable<int>> IntEditableVariants { get { return _intEditableVariants; } }

        public Tuple<string, IEnumerable<string>> StringEditableVariants { get { return _stringEditableVariants; } }

        /// <summary>
        /// Returns the same tuple for files and, below, for directories, typed by their shared
        /// FileSystemInfo base.
        /// </summary>
        public Tuple<FileSystemInfo, IEnumerable<FileSystemInfo>> FileInfoVariants { get { return _fileInfoVariants; } }

        public Tuple<FileSystemInfo, IEnumerable<FileSystemInfo>> DirectoryInfoVariants { get { return _directoryInfoVariants; } }

        /// <summary>
        /// The array may actually be a string[] (array covariance), so writing a non-string element
        /// into it would throw.
        /// </summary>
        public Tuple<object, object[]> SwitchableVariants { get { return _objectSwitchableVariants; } }

        public Tuple<object, IEnumerable<object>> Variants { get { return _objectVariants; } }

        public DateTime DateTime { get { return _dateTime; } }

        public Tuple<int, int, int> IntRange { get { return _intRange; } }

        public Tuple<uint, uint, uint> UintRange { get { return _uintRange; } }

        public Tuple<float, float, float> FloatRange { get { return _floatRange; } }

        public Tuple<double, double, double> DoubleRange { get { return _doubleRange; } }

        public Tuple<DateTime, DateTime, DateTime> DateTimeRange { get { return _dateTimeRange; } }

        /// <summary>
        /// Returns the enumerable as stored, so callers that cast it back to an array can change
        /// its elements.
        /// </summary>
        public System.Collections.IEnumerable Items { get { return _items; } }

        public System.Collections.IEnumerable Collection { get { return _collection; } }

        /// <summary>
        /// The Type item names the element type even when the collection is empty.
        /// </summary>
        public Tuple<System.Collections.IEnumerable, Type> TypedCollection { get { return _typedCollection; } }

        /// <summary>
        /// Returns null whenever no object was stored.
        /// </summary>
        public object AnyObject { get { return _anyObject; } }
    }
}
