/*
 * Builds a tree of sample view-model objects whose properties cover many value shapes for a data
 * grid to display and edit: scalars, nullable values, colors, dates, tuples that pair a value with
 * a unit, type code, range or list of choices, and nested collections. The int constructor fills
 * every field, partly from a shared static Random, and recurses to build child nodes until the
 * depth limit is reached. Most properties simply read and write their field. The Int and Double
 * setters also update related fields.
 */
using AutoDataGrid.ViewModels;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace AutoDataGrid.ExampleData
{
    /// <summary>
    /// Each node created below the depth limit builds four children: three in Items and one in
    /// AnyObject. A tree started at depth 0 therefore grows quickly.
    /// </summary>
    [Serializable]
    public class ExampleData : BaseViewModel
    {
        /// <summary>
        /// Recursion stops once the incremented depth argument reaches this value. The
        /// parameterless constructor passes it directly, so that node gets no children.
        /// </summary>
        public const int _maxDepth = 4;

        protected bool _bool;
        protected int _int;
        protected uint _uint;
        protected float _float;
        protected double _double;
        protected double? _doubleNull;
        protected DateTime _dateTime;
        protected Color _color;

        /// <summary>
        /// Range tuples hold the current value in Item1, the minimum in Item2 and the maximum in
        /// Item3. This matches how the Double setter rebuilds DoubleRange.
        /// </summary>
        protected Tuple<int, int, int> _intRange;
        protected Tuple<uint, uint, uint> _uintRange;
        protected Tuple<float, float, float> _floatRange;
        protected Tuple<double, double, double> _doubleRange;
        protected Tuple<DateTime, DateTime, DateTime> _dateTimeRange;

        protected string _string;

        protected Tuple<string, double> _unitValue;
        protected Tuple<string, double, double, double> _unitValueRange;

        protected Tuple<double, string> _valueInnerUnit;
        protected Tuple<double, double, double, string> _valueInnerRangeInnerUnit;

        /// <summary>
        /// Item1 is the current unit and value pair; Item2 lists text alternatives. The Range form
        /// adds a minimum and maximum as Item3 and Item4.
        /// </summary>
        protected Tuple<Tuple<string, double>, IEnumerable<string>> _unitValueVariants;
        protected Tuple<Tuple<string, double>, IEnumerable<string>, double, double> _unitValueVariantsRange;

        protected Tuple<int, double> _typeValue;
        protected Tuple<int, double, double, double> _typeValueRange;

        protected Tuple<double, int> _valueInnerType;
        protected Tuple<double, double, double, int> _valueInnerRangeInnerType;

        protected Tuple<Tuple<int, double>, IEnumerable<string>> _typeValueVariants;
        protected Tuple<Tuple<int, double>, IEnumerable<string>, double, double> _typeValueVariantsRange;

        protected Tuple<int, IEnumerable<int>> _intEditableVariants;
        protected Tuple<string, IEnumerable<string>> _stringEditableVariants;
        protected Tuple<FileSystemInfo, IEnumerable<FileSystemInfo>> _fileInfoVariants;
        protected Tuple<FileSystemInfo, IEnumerable<FileSystemInfo>> _directoryInfoVariants;

        /// <summary>
        /// Item2 is filled with a string[] through array covariance. Writing a non-string element
        /// into it throws ArrayTypeMismatchException.
        /// </summary>
        protected Tuple<object, object[]> _objectSwitchableVariants;
        protected Tuple<object, IEnumerable<object>> _objectVariants;

        /// <summary>
        /// The constructor assigns one array to both _items and _collection, so they start as the
        /// same instance until a setter replaces one of them.
        /// </summary>
        protected IEnumerable _items;
        protected IEnumerable _collection;

        protected Tuple<IEnumerable, Type> _typedCollection;

        protected SampleEnum _enum;
        protected object _anyObject;

        public ExampleData() : this(_maxDepth) { }


        protected int _depth = 0;

        public ExampleData(int i)
        {
            // Post-increment stores the incoming value as this node's depth and passes the next
            // value to the children. For example, ExampleData(2) gets depth 2 and builds children
            // with ExampleData(3). Those children have depth 3, and because 4 >= _maxDepth they
            // get no children.
            _depth = i++;

            _bool = true;
            // Random.Next upper bounds are exclusive, so _int falls in -20..19, _uint in 0..19 and
            // each color channel in 0..254.
            _int = _random.Next(-20, 20);
            _uint = (uint)_random.Next(20);
            _float = (float)Math.PI;
            _double = Math.PI;
            _doubleNull = Math.PI;
            _dateTime = DateTime.UtcNow;
            _color = Color.FromArgb(_random.Next(255), _random.Next(255), _random.Next(255));

            // The random current value is drawn from -5..6, inside the stored bounds -5 and 7. The
            // uint range likewise draws 4..20 against bounds 4 and 21.
            _intRange = new Tuple<int, int, int>(_random.Next(-5, 7), -5, 7);
            _uintRange = new Tuple<uint, uint, uint>((uint)_random.Next(4, 21), 4, 21);
            _floatRange = new Tuple<float, float, float>((float)Math.PI / 2, -(float)Math.PI, (float)Math.PI);
            _doubleRange = new Tuple<double, double, double>(Math.PI / 2, -Math.PI, Math.PI);
            // DateTime.UtcNow is read three times, so the current value and both bounds come from
            // slightly different instants.
            _dateTimeRange = new Tuple<DateTime, DateTime, DateTime>(DateTime.UtcNow, DateTime.UtcNow.AddYears(-10), DateTime.UtcNow.AddYears(10));

            _string = "sample text";
            // NextDouble returns a value in [0, 1), so the value is in [0, 50). The angle on the
            // next line is in [0, 2π), below its maximum of 2π.
            _unitValue = new Tuple<string, double>("in", _random.NextDouble() * 50);
            _unitValueRange = new Tuple<string, double, double, double>("rad", _random.NextDouble() * 2 * Math.PI, 0, 2 * Math.PI);

            _valueInnerUnit = new Tuple<double, string>(_random.NextDouble() * 50, "in");
            _valueInnerRangeInnerUnit = new Tuple<double, double, double, string>(_random.NextDouble() * 2 * Math.PI, 0, 2 * Math.PI, "rad");

            _unitValueVariants = new Tuple<Tuple<string, double>, IEnumerable<string>> ( 
                new Tuple<string, double>("mm", 15.35),
                new List<string>(new string[]{ "13.35 mm", "17.78 cm", "0.71 km" })
            );

            _unitValueVariantsRange = new Tuple<Tuple<string, double>, IEnumerable<string>, double, double> ( 
                new Tuple<string, double>("rad", 5.35),
                new List<string>(new string[]{ "250 grad", "17.78 cm", "8 rad", "7.879876 °", "7.879 °" }),
                0, 2 * Math.PI
            );

            _typeValue = new Tuple<int, double>(1, 125.23);
            _typeValueRange = new Tuple<int, double, double, double>(2, 3.23, 0, 2 * Math.PI);

            _valueInnerType = new Tuple<double, int>(125.23, 1);
            _valueInnerRangeInnerType = new Tuple<double, double, double, int>(3.23, 0, 2 * Math.PI, 2);

            _typeValueVariants = new Tuple<Tuple<int, double>, IEnumerable<string>> (
                new Tuple<int, double>(1, 125.23),
                new string[]{"125.23 m" }
            );

            _typeValueVariantsRange = new Tuple<Tuple<int, double>, IEnumerable<string>, double, double> (
                new Tuple<int, double>(2, 3.23),
                new string[]{ "3.23 rad" },
                0, 2 * Math.PI
            );

            // The current value 5 is not in the variant list, so the grid has to accept an edited
            // value outside the choices.
            _intEditableVariants = new Tuple<int, IEnumerable<int>>(5, new List<int>(new int[] { 3, 8, -2, 17, 35, -21 }));
            _stringEditableVariants = new Tuple<string, IEnumerable<string>>("abc", new List<string>(new string[] { "def", "ghi", "jkl" }));
            // List<FileInfo> fits IEnumerable<FileSystemInfo> through interface covariance.
            // Creating FileInfo or DirectoryInfo objects does not touch the file system, so these
            // paths need not exist.
            _fileInfoVariants = new Tuple<FileSystemInfo, IEnumerable<FileSystemInfo>>(new FileInfo("sample.txt"), 
                new List<FileInfo>(new FileInfo[] { new FileInfo("sample.txt"), new FileInfo("sample2.txt") }));
            _directoryInfoVariants = new Tuple<FileSystemInfo, IEnumerable<FileSystemInfo>>(new DirectoryInfo("C:\\"),
                new List<DirectoryInfo>(new DirectoryInfo[] { new DirectoryInfo("C:\\"), new DirectoryInfo("C:\\Users") }));

            _objectVariants = new Tuple<object, IEnumerable<object>>(12.5, new List<object>(new object[] { "abc", 12.5, SampleEnum.Value3 }));

            _objectSwitchableVariants = new Tuple<object, object[]>("abc", new string[] { "abc", "def", "ghi" });

            // The children are built only while i is below _maxDepth. At the limit, both
            // properties get an empty array rather than null.
            _items = _collection = i >= _maxDepth ? new ExampleData[0] : new ExampleData[] { new ExampleData(i), new ExampleData(i), new ExampleData(i) };

            // Gives an empty collection together with its element type, so the element type is
            // still known when there are no items.
            _typedCollection = new Tuple<IEnumerable, Type>(new ExampleData[0], typeof(ExampleData));

            _enum = SampleEnum.Value2;
            // Unlike Items, AnyObject becomes null at the depth limit, so readers must handle null
            // here.
            _anyObject = i < _maxDepth ? new ExampleData(i) : null;
        }

        public int Depth => _depth;

        public bool Boolean { get => _bool; set { _bool = value; } }

        /// <summary>
        /// Int also updates Uint to its absolute value, so setting Int to -7 makes Uint 7. Setting
        /// Uint does not change Int.
        /// </summary>
        public int Int { get => _int; set { _int = value; _uint = (uint)Math.Abs(_int); } }
        public uint Uint { get => _uint; set { _uint = value; } }

        public float Float { get => _float; set { _float = value; } }
        /// <summary>
        /// Setting Double also sets Float and moves DoubleRange's current value (Item1) to the new
        /// value. DoubleRange's minimum (Item2) and maximum (Item3) are left as they were.
        /// </summary>
        public double Double { get => _double; set { _double = value; _float = (float)_double; _doubleRange = new Tuple<double, double, double>(_double, _doubleRange.Item2, _doubleRange.Item3); } }

        public double? DoubleNull { get => _doubleNull; set { _doubleNull = value; } }

        public Color Color { get => _color; set { _color = value; } }

        public string String { get => _string; set { _string = value; } }

        public SampleEnum Enum { get => _enum; set { _enum = value; } }

        public Tuple<string, double> UnitValue { get => _unitValue; set { _unitValue = value; } }

        public Tuple<string, double, double, double> UnitValueRange { get => _unitValueRange; set { _unitValueRange = value; } }

        public Tuple<double, string> ValueInnerUnit { get => _valueInnerUnit; set { _valueInnerUnit = value; } }

        public Tuple<double, double, double, string> ValueInnerRangeInnerUnit { get => _valueInnerRangeInnerUnit; set { _valueInnerRangeInnerUnit = value; } }

        public Tuple<Tuple<string, double>, IEnumerable<string>> UnitValueVariants { get => _unitValueVariants; set { _unitValueVariants = value; } }

        public Tuple<Tuple<string, double>, IEnumerable<string>, double, double> UnitValueVariantsRange { get => _unitValueVariantsRange; set { _unitValueVariantsRange = value; } }



        public Tuple<int, double> TypeValue { get => _typeValue; set { _typeValue = value; } }

        public Tuple<int, double, double, double> TypeValueRange { get => _typeValueRange; set { _typeValueRange = value; } }

        public Tuple<double, int> ValueInnerType { get => _valueInnerType; set { _valueInnerType = value; } }

        public Tuple<double, double, double, int> ValueInnerRangeInnerType { get => _valueInnerRangeInnerType; set { _valueInnerRangeInnerType = value; } }

        public Tuple<Tuple<int, double>, IEnumerable<string>> TypeValueVariants { get => _typeValueVariants; set { _typeValueVariants = value; } }

        public Tuple<Tuple<int, double>, IEnumerable<string>, double, double> TypeValueVariantsRange { get => _typeValueVariantsRange; set { _typeValueVariantsRange = value; } }


        public Tuple<int, IEnumerable<int>> IntEditableVariants { get => _intEditableVariants; set { _intEditableVariants = value; } }

        public Tuple<string, IEnumerable<string>> StringEditableVariants { get => _stringEditableVariants; set { _stringEditableVariants = value; } }

        public Tuple<FileSystemInfo, IEnumerable<FileSystemInfo>> FileInfoVariants { get => _fileInfoVariants; set { _fileInfoVariants = value; } }

        public Tuple<FileSystemInfo, IEnumerable<FileSystemInfo>> DirectoryInfoVariants { get => _directoryInfoVariants; set { _directoryInfoVariants = value; } }

        public Tuple<object, object[]> SwitchableVariants { get => _objectSwitchableVariants; set { _objectSwitchableVariants = value; } }

        public Tuple<object, IEnumerable<object>> Variants { get => _objectVariants;  set { _objectVariants = value; } }

        public DateTime DateTime { get => _dateTime; set { _dateTime = value; } }

        public Tuple<int, int, int> IntRange { get => _intRange; set { _intRange = value; } }
        public Tuple<uint, uint, uint> UintRange { get => _uintRange; set { _uintRange = value; } }
        public Tuple<float, float, float> FloatRange { get => _floatRange; set { _floatRange = value; } }
        /// <summary>
        /// Assigning DoubleRange does not update Double or Float. Only the Double setter keeps the
        /// two in step.
        /// </summary>
        public Tuple<double, double, double> DoubleRange { get => _doubleRange; set { _doubleRange = value; } }
        public Tuple<DateTime, DateTime, DateTime> DateTimeRange { get => _dateTimeRange; set { _dateTimeRange = value; } }

        /// <summary>
        /// Replacing Items leaves Collection pointing to the array the constructor built.
        /// </summary>
        public IEnumerable Items { get => _items; set { _items = value; } }

        public IEnumerable Collection { get => _collection; set { _collection = value; } }


        public Tuple<IEnumerable, Type> TypedCollection { get => _typedCollection; set { _typedCollection = value; } }

        public object AnyObject { get => _anyObject; set { _anyObject = value; } }

        /// <summary>
        /// One Random is shared by all instances, so the whole tree built by one constructor call
        /// draws from a single sequence. Static initializers run before any instance constructor,
        /// so it is ready when the first object is built.
        /// </summary>
        protected static Random _random = new Random();
    }
}
