/*
 * Turns one value and its declared type into a parameter view model and adds it to a row through
 * RowViewModel.AddParameter. Every method takes the same five arguments (row, declared type, name,
 * value, enabled), so any of them can be called the same way, and each path adds at most one
 * parameter. The primitive methods cast or unbox the value directly. The tuple methods
 * pattern-match it and add nothing when it has another shape. AddParamObjectCollection and
 * AddParamObject decide from the runtime or declared type instead, and AddParamObject copies
 * collections with CopyIEnumerable first.
 */
using AutoDataGrid.Models.Tuple;
using AutoDataGrid.Models.Tuple.SpecializedOverrides;
using AutoDataGrid.ViewModels;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Media;

namespace AutoDataGrid.ViewModel
{
    /// <summary>
    /// Stateless holder of the per-shape adders; no fields, so calls have no shared state and need
    /// no particular order beyond the row already existing.
    /// </summary>
    internal static class AddParamMethods
    {
		#region primitives

		/// <summary>
		/// param must be a boxed bool: the unboxing cast throws InvalidCastException on null or on
		/// any other type, and no parameter is added.
		/// </summary>
		internal static void AddParamBool(RowViewModel row, Type type, string name, object param,            bool enabled) => row.AddParameter(new ParameterBoolViewModel(row, name, (bool)param, enabled));

		/// <summary>
		/// The nullable cast accepts both null and a boxed bool, so an unset value still yields a
		/// parameter, unlike AddParamBool.
		/// </summary>
		internal static void AddParamBoolNull(RowViewModel row, Type type, string name, object param,         bool enabled) => row.AddParameter(new ParameterBoolNullViewModel(row, name, (bool?)param, enabled));

		/// <summary>
		/// The as cast never throws: a non-enum value or null reaches the view model as null.
		/// </summary>
		internal static void AddParamEnum(RowViewModel row, Type type, string name, object param,              bool enabled) => row.AddParameter(new ParameterEnumViewModel(row, name, param as Enum, enabled));

		/// <summary>
		/// Unboxing needs the exact type, so a boxed long or short throws here even when its value
		/// fits in an int. The bounds span the full int range, so no value is limited.
		/// </summary>
		internal static void AddParamInt(RowViewModel row, Type type, string name, object param,                bool enabled) => row.AddParameter(new ParameterIntViewModel(row, name, (int)param, int.MinValue, int.MaxValue, enabled));

		/// <summary>
		/// Same exact-type rule as AddParamInt; the bounds 0..uint.MaxValue are the whole uint
		/// range.
		/// </summary>
		internal static void AddParamUInt(RowViewModel row, Type type, string name, object param,               bool enabled) => row.AddParameter(new ParameterUIntViewModel(row, name, (uint)param, uint.MinValue, uint.MaxValue, enabled));

		/// <summary>
		/// Infinite bounds leave the value unlimited; a boxed double passed here throws, since
		/// unboxing to float needs an exact float.
		/// </summary>
		internal static void AddParamFloat(RowViewModel row, Type type, string name, object param,              bool enabled) => row.AddParameter(new ParameterFloatViewModel(row, name, (float)param, float.NegativeInfinity, float.PositiveInfinity, enabled, -1));

		/// <summary>
		/// Like AddParamFloat but for double; the value must be a boxed double, not a float or int.
		/// </summary>
		internal static void AddParamDouble(RowViewModel row, Type type, string name, object param,             bool enabled) => row.AddParameter(new ParameterDoubleViewModel(row, name, (double)param, double.NegativeInfinity, double.PositiveInfinity, enabled, -1));

		/// <summary>
		/// DateTime.MinValue and DateTime.MaxValue as bounds allow any representable date.
		/// </summary>
		internal static void AddParamDateTime(RowViewModel row, Type type, string name, object param,           bool enabled) => row.AddParameter(new ParameterDateTimeViewModel(row, name, (DateTime)param, DateTime.MinValue, DateTime.MaxValue, enabled));

		/// <summary>
		/// System.Drawing.Color is written out in full because System.Windows.Media, also imported,
		/// has its own Color. ToArgb packs the colour into one int with alpha in the top byte, so
		/// opaque red becomes 0xFFFF0000.
		/// </summary>
		internal static void AddParamColor(RowViewModel row, Type type, string name, object param,              bool enabled) => row.AddParameter(new ParameterColorViewModel(row, name, ((System.Drawing.Color)param).ToArgb(), null, null, enabled));

		/// <summary>
		/// Non-string values become null through the as cast instead of throwing.
		/// </summary>
		internal static void AddParamString(RowViewModel row, Type type, string name, object param,             bool enabled) => row.AddParameter(new ParameterViewModelString(row, name, param as string, enabled));

		#endregion primitives

		#region nullable primitives

		/// <summary>
		/// Accepts null or a boxed double; the bounds are infinite, as in AddParamDouble.
		/// </summary>
		internal static void AddParamDoubleNull(RowViewModel row, Type type, string name, object param,        bool enabled) => row.AddParameter(new ParameterDoubleNullViewModel(row, name, (double?)param, double.NegativeInfinity, double.PositiveInfinity, enabled, -1));
		#endregion nullable primitives

		#region windows types

		/// <summary>
		/// FileInfo derives from FileSystemInfo, so the base type is passed; the true flag is the
		/// only thing that differs from AddParamDirectoryInfo.
		/// </summary>
		internal static void AddParamFileInfo(RowViewModel row, Type type, string name, object param,           bool enabled) => row.AddParameter(new ParameterFileSystemInfoViewModel(row, name, param as FileSystemInfo, true, enabled));

		/// <summary>
		/// Shares the view model with AddParamFileInfo and passes false in the same argument
		/// position.
		/// </summary>
		internal static void AddParamDirectoryInfo(RowViewModel row, Type type, string name, object param,     bool enabled) => row.AddParameter(new ParameterFileSystemInfoViewModel(row, name, param as FileSystemInfo, false, enabled));

		/// <summary>
		/// ImageSource comes from System.Windows.Media; anything else arrives as null.
		/// </summary>
		internal static void AddParamImage(RowViewModel row, Type type, string name, object param,             bool enabled) => row.AddParameter(new ParameterImageViewModel(row, name, param as ImageSource, false, enabled));

		#endregion windows types
		
		#region tuples

		/// <summary>
		/// Item1 is the value, Item2 the minimum and Item3 the maximum, in the same positions
		/// AddParamInt fills with the full int range: Tuple.Create(5, 0, 10) gives value 5 bounded
		/// by 0 and 10. A tuple with other item types, such as Tuple&lt;long, long, long&gt;, fails
		/// the match and nothing is added.
		/// </summary>
		internal static void AddParamTupleInt(RowViewModel row, Type type, string name, object param,                       bool enabled) { if (param is Tuple<int, int, int> tuple) { row.AddParameter(new ParameterIntViewModel(row, name, tuple.Item1, tuple.Item2, tuple.Item3, enabled)); } }
		internal static void AddParamTupleUInt(RowViewModel row, Type type, string name, object param,                      bool enabled) { if (param is Tuple<uint, uint, uint> tuple) { row.AddParameter(new ParameterUIntViewModel(row, name, tuple.Item1, tuple.Item2, tuple.Item3, enabled)); } }
		/// <summary>
		/// Same value, minimum, maximum order as AddParamTupleInt; all three items must be float.
		/// </summary>
		internal static void AddParamTupleFloat(RowViewModel row, Type type, string name, object param,                     bool enabled) { if (param is Tuple<float, float, float> tuple) { row.AddParameter(new ParameterFloatViewModel(row, name, tuple.Item1, tuple.Item2, tuple.Item3, enabled, -1)); } }
		internal static void AddParamTupleDouble(RowViewModel row, Type type, string name, object param,                    bool enabled) { if (param is Tuple<double, double, double> tuple) { row.AddParameter(new ParameterDoubleViewModel(row, name, tuple.Item1, tuple.Item2, tuple.Item3, enabled, -1)); } }
		/// <summary>
		/// Item1 is the date, Item2 and Item3 the bounds.
		/// </summary>
		internal static void AddParamTupleDateTime(RowViewModel row, Type type, string name, object param,                  bool enabled) { if (param is Tuple<DateTime, DateTime, DateTime> tuple) { row.AddParameter(new ParameterDateTimeViewModel(row, name, tuple.Item1, tuple.Item2, tuple.Item3, enabled)); } }

		/// <summary>
		/// The string comes first and the value second; the bounds here are the finite
		/// double.MinValue and double.MaxValue, whereas the SerializableTuple and override versions
		/// pass infinities.
		/// </summary>
		internal static void AddParamTupleUnitValue(RowViewModel row, Type type, string name, object param,                 bool enabled) { if (param is Tuple<string, double> tuple) { row.AddParameter(new ParameterUnitValueViewModel(row, name, tuple.Item1, tuple.Item2, double.MinValue, double.MaxValue, enabled)); } }
		/// <summary>
		/// The item order is reversed, so the string is passed after the bounds, in the slot the
		/// constructor takes for this layout.
		/// </summary>
		internal static void AddParamTupleValueInnerUnit(RowViewModel row, Type type, string name, object param,            bool enabled) { if (param is Tuple<double, string> tuple) { row.AddParameter(new ParameterUnitValueViewModel(row, name, tuple.Item1, double.MinValue, double.MaxValue, tuple.Item2, enabled)); } }
		/// <summary>
		/// Items are string, value, minimum, maximum, passed through unchanged.
		/// </summary>
		internal static void AddParamTupleUnitValueRange(RowViewModel row, Type type, string name, object param,            bool enabled) { if (param is Tuple<string, double, double, double> tuple) { row.AddParameter(new ParameterUnitValueViewModel(row, name, tuple.Item1, tuple.Item2, tuple.Item3, tuple.Item4, enabled)); } }
		/// <summary>
		/// Items are value, minimum, maximum, then the string last, matching
		/// AddParamTupleValueInnerUnit's layout with explicit bounds.
		/// </summary>
		internal static void AddParamTupleValueInnerRangeInnerUnit(RowViewModel row, Type type, string name, object param, bool enabled) { if (param is Tuple<double, double, double, string> tuple) { row.AddParameter(new ParameterUnitValueViewModel(row, name, tuple.Item1, tuple.Item2, tuple.Item3, tuple.Item4, enabled)); } }
		
		/// <summary>
		/// The inner Tuple&lt;string, double&gt; is passed whole as Item1, and the string sequence
		/// as Item2; a tuple holding a List&lt;string&gt; or string[] in that slot does not match,
		/// because Tuple generic arguments must match exactly.
		/// </summary>
		internal static void AddParamTupleUnitValueVariants(RowViewModel row, Type type, string name, object param,            bool enabled) { if (param is Tuple<Tuple<string, double>, IEnumerable<string>> tuple) { row.AddParameter(new ParameterUnitValueVariantsViewModel(row, name, tuple.Item1, tuple.Item2, double.MinValue, double.MaxValue, enabled)); } }
		/// <summary>
		/// Adds explicit bounds as Item3 and Item4 to the layout of AddParamTupleUnitValueVariants.
		/// </summary>
		internal static void AddParamTupleUnitValueVariantsRange(RowViewModel row, Type type, string name, object param,       bool enabled) { if (param is Tuple<Tuple<string, double>, IEnumerable<string>, double, double> tuple) { row.AddParameter(new ParameterUnitValueVariantsViewModel(row, name, tuple.Item1, tuple.Item2, tuple.Item3, tuple.Item4, enabled)); } }
		internal static void AddParamTupleValueInnerUnitVariants(RowViewModel row, Type type, string name, object param,     bool enabled) { if (param is Tuple<Tuple<double, string>, IEnumerable<string>> tuple) { row.AddParameter(new ParameterUnitValueVariantsViewModel(row, name, tuple.Item1, tuple.Item2, double.MinValue, double.MaxValue, enabled)); } }
		internal static void AddParamTupleValueInnerUnitVariantsRange(RowViewModel row, Type type, string name, object param, bool enabled) { if (param is Tuple<Tuple<double, string>, IEnumerable<string>, double, double> tuple) { row.AddParameter(new ParameterUnitValueVariantsViewModel(row, name, tuple.Item1, tuple.Item2, tuple.Item3, tuple.Item4, enabled)); } }

		/// <summary>
		/// Mirrors AddParamTupleUnitValue with an int in the place of the string; the int is handed
		/// on without being interpreted here.
		/// </summary>
		internal static void AddParamTupleTypeValue(RowViewModel row, Type type, string name, object param,                     bool enabled) { if (param is Tuple<int, double> tuple) { row.AddParameter(new ParameterUnitValueViewModel(row, name, tuple.Item1, tuple.Item2, double.MinValue, double.MaxValue, enabled)); } }
		internal static void AddParamTupleValueInnerType(RowViewModel row, Type type, string name, object param,            bool enabled) { if (param is Tuple<double, int> tuple) { row.AddParameter(new ParameterUnitValueViewModel(row, name, tuple.Item1, double.MinValue, double.MaxValue, tuple.Item2, enabled)); } }
		/// <summary>
		/// Items are int, value, minimum, maximum.
		/// </summary>
		internal static void AddParamTupleTypeValueRange(RowViewModel row, Type type, string name, object param,             bool enabled) { if (param is Tuple<int, double, double, double> tuple) { row.AddParameter(new ParameterUnitValueViewModel(row, name, tuple.Item1, tuple.Item2, tuple.Item3, tuple.Item4, enabled)); } }
		/// <summary>
		/// Items are value, minimum, maximum, then the int.
		/// </summary>
		internal static void AddParamTupleValueInnerRangeInnerType(RowViewModel row, Type type, string name, object param,  bool enabled) { if (param is Tuple<double, double, double, int> tuple) { row.AddParameter(new ParameterUnitValueViewModel(row, name, tuple.Item1, tuple.Item2, tuple.Item3, tuple.Item4, enabled)); } }

		/// <summary>
		/// As AddParamTupleUnitValueVariants, but the inner tuple holds an int and a double.
		/// </summary>
		internal static void AddParamTupleTypeValueVariants(RowViewModel row, Type type, string name, object param,              bool enabled) { if (param is Tuple<Tuple<int, double>, IEnumerable<string>> tuple) { row.AddParameter(new ParameterUnitValueVariantsViewModel(row, name, tuple.Item1, tuple.Item2, double.MinValue, double.MaxValue, enabled)); } }
		internal static void AddParamTupleTypeValueVariantsRange(RowViewModel row, Type type, string name, object param,         bool enabled) { if (param is Tuple<Tuple<int, double>, IEnumerable<string>, double, double> tuple) { row.AddParameter(new ParameterUnitValueVariantsViewModel(row, name, tuple.Item1, tuple.Item2, tuple.Item3, tuple.Item4, enabled)); } }
		internal static void AddParamTupleValueInnerTypeVariants(RowViewModel row, Type type, string name, object param,      bool enabled) { if (param is Tuple<Tuple<double, int>, IEnumerable<string>> tuple) { row.AddParameter(new ParameterUnitValueVariantsViewModel(row, name, tuple.Item1, tuple.Item2, double.MinValue, double.MaxValue, enabled)); } }
		internal static void AddParamTupleValueInnerTypeVariantsRange(RowViewModel row, Type type, string name, object param,  bool enabled) { if (param is Tuple<Tuple<double, int>, IEnumerable<string>, double, double> tuple) { row.AddParameter(new ParameterUnitValueVariantsViewModel(row, name, tuple.Item1, tuple.Item2, tuple.Item3, tuple.Item4, enabled)); } }

		/// <summary>
		/// With three leading items the bounds go in the fourth and fifth constructor arguments.
		/// </summary>
		internal static void AddParamTupleTypeUnitValue(RowViewModel row, Type type, string name, object param,              bool enabled) { if (param is Tuple<int, string, double> tuple) { row.AddParameter(new ParameterUnitValueViewModel(row, name, tuple.Item1, tuple.Item2, tuple.Item3, double.MinValue, double.MaxValue, enabled)); } }
		/// <summary>
		/// For the value-first layout the finite bounds sit between the value and the int and
		/// string.
		/// </summary>
		internal static void AddParamTupleValueInnerTypeUnit(RowViewModel row, Type type, string name, object param,              bool enabled) { if (param is Tuple<double, int, string> tuple) { row.AddParameter(new ParameterUnitValueViewModel(row, name, tuple.Item1, double.MinValue, double.MaxValue, tuple.Item2, tuple.Item3, enabled)); } }
		/// <summary>
		/// Items are int, string, value, minimum, maximum, passed through unchanged.
		/// </summary>
		internal static void AddParamTupleTypeUnitValueRange(RowViewModel row, Type type, string name, object param,           bool enabled) { if (param is Tuple<int, string, double, double, double> tuple) { row.AddParameter(new ParameterUnitValueViewModel(row, name, tuple.Item1, tuple.Item2, tuple.Item3, tuple.Item4, tuple.Item5, enabled)); } }
		/// <summary>
		/// Items are value, minimum, maximum, int, string.
		/// </summary>
		internal static void AddParamTupleValueInnerRangeInnerTypeUnit(RowViewModel row, Type type, string name, object param,  bool enabled) { if (param is Tuple<double, double, double, int, string> tuple) { row.AddParameter(new ParameterUnitValueViewModel(row, name, tuple.Item1, tuple.Item2, tuple.Item3, tuple.Item4, tuple.Item5, enabled)); } }

		/// <summary>
		/// The inner three-item tuple is passed whole; the outer tuple adds only the string
		/// sequence.
		/// </summary>
		internal static void AddParamTupleTypeUnitValueVariants(RowViewModel row, Type type, string name, object param,             bool enabled) { if (param is Tuple<Tuple<int, string, double>, IEnumerable<string>> tuple) { row.AddParameter(new ParameterUnitValueVariantsViewModel(row, name, tuple.Item1, tuple.Item2, double.MinValue, double.MaxValue, enabled)); } }
		/// <summary>
		/// The outer Item3 and Item4 are the bounds.
		/// </summary>
		internal static void AddParamTupleTypeUnitValueVariantsRange(RowViewModel row, Type type, string name, object param,        bool enabled) { if (param is Tuple<Tuple<int, string, double>, IEnumerable<string>, double, double> tuple) { row.AddParameter(new ParameterUnitValueVariantsViewModel(row, name, tuple.Item1, tuple.Item2, tuple.Item3, tuple.Item4, enabled)); } }
		internal static void AddParamTupleValueInnerTypeUnitVariants(RowViewModel row, Type type, string name, object param,     bool enabled) { if (param is Tuple<Tuple<double, int, string>, IEnumerable<string>> tuple) { row.AddParameter(new ParameterUnitValueVariantsViewModel(row, name, tuple.Item1, tuple.Item2, double.MinValue, double.MaxValue, enabled)); } }
		internal static void AddParamTupleValueInnerTypeUnitVariantsRange(RowViewModel row, Type type, string name, object param,bool enabled) { if (param is Tuple<Tuple<double, int, string>, IEnumerable<string>, double, double> tuple) { row.AddParameter(new ParameterUnitValueVariantsViewModel(row, name, tuple.Item1, tuple.Item2, tuple.Item3, tuple.Item4, enabled)); } }

		/// <summary>
		/// The fourth constructor argument is always null here.
		/// </summary>
		internal static void AddParamTupleVariantsFileSystemInfo(RowViewModel row, Type type, string name, object param,        bool enabled) { if (param is Tuple<FileSystemInfo, IEnumerable<FileSystemInfo>> tuple) { row.AddParameter(new ParameterEditableVariantsViewModelFileSystemInfo(row, name, tuple.Item1, tuple.Item2, null, enabled)); } }
		/// <summary>
		/// Only a string[] matches; a Tuple&lt;string, IEnumerable&lt;string&gt;&gt; goes to
		/// AddParamTupleVariantsString instead, and a Tuple&lt;string, List&lt;string&gt;&gt;
		/// matches neither.
		/// </summary>
		internal static void AddParamTupleSwitchableVariantsString(RowViewModel row, Type type, string name, object param,   bool enabled) { if (param is Tuple<string, string[]> tuple) { row.AddParameter(new ParameterSwitchableVariantsViewModelString(row, name, tuple.Item1, tuple.Item2, enabled)); } }
		/// <summary>
		/// Needs an object[] exactly; a string[] inside a Tuple&lt;object, ...&gt; would not match
		/// because the Tuple type arguments must be identical.
		/// </summary>
		internal static void AddParamTupleSwitchableVariantsObject(RowViewModel row, Type type, string name, object param,   bool enabled) { if (param is Tuple<object, object[]> tuple) { row.AddParameter(new ParameterSwitchableVariantsViewModelObject(row, name, tuple.Item1, tuple.Item2, enabled)); } }
		internal static void AddParamTupleVariantsString(RowViewModel row, Type type, string name, object param,            bool enabled) { if (param is Tuple<string, IEnumerable<string>> tuple) { row.AddParameter(new ParameterEditableVariantsViewModelString(row, name, tuple.Item1, tuple.Item2, enabled)); } }
		/// <summary>
		/// Item1 is the current int and Item2 the sequence of alternatives.
		/// </summary>
		internal static void AddParamTupleVariantsInt(RowViewModel row, Type type, string name, object param,               bool enabled) { if (param is Tuple<int, IEnumerable<int>> tuple) { row.AddParameter(new ParameterEditableVariantsViewModelInt(row, name, tuple.Item1, tuple.Item2, enabled)); } }
		/// <summary>
		/// Uses a plain variants view model, unlike the editable ones for string and int.
		/// </summary>
		internal static void AddParamTupleVariantsObject(RowViewModel row, Type type, string name, object param,            bool enabled) { if (param is Tuple<object, IEnumerable<object>> tuple) { row.AddParameter(new ParameterVariantsViewModelObject(row, name, tuple.Item1, tuple.Item2, enabled)); } }

		/// <summary>
		/// Accepts a collection paired with an explicit element type, so the type does not have to
		/// be inferred from the items.
		/// </summary>
		internal static void AddParamTupleObjectTypedCollection(RowViewModel row, Type type, string name, object param, bool enabled)
		{
			if (param is Tuple<IEnumerable, Type> tuple)
			{
				// The collection is passed as is, not copied through CopyIEnumerable, and 0 fills
				// the slot that AddParamObject fills with a length or -1.
				row.AddParameter(new ParameterTypedCollectionViewModel(row, name, tuple.Item1, tuple.Item2, 0, enabled));
			}
		}

		#endregion tuples

		#region serializable tuples

		/// <summary>
		/// SerializableTuple counterpart of AddParamTupleInt, with the same value, minimum, maximum
		/// order.
		/// </summary>
		internal static void AddParamSerializableTupleInt(RowViewModel row, Type type, string name, object param,                        bool enabled) { if (param is SerializableTuple<int, int, int> tuple) { row.AddParameter(new ParameterIntViewModel(row, name, tuple.Item1, tuple.Item2, tuple.Item3, enabled)); } }
		internal static void AddParamSerializableTupleUInt(RowViewModel row, Type type, string name, object param,                       bool enabled) { if (param is SerializableTuple<uint, uint, uint> tuple) { row.AddParameter(new ParameterUIntViewModel(row, name, tuple.Item1, tuple.Item2, tuple.Item3, enabled)); } }
		/// <summary>
		/// Same order as AddParamSerializableTupleInt; every item must be float.
		/// </summary>
		internal static void AddParamSerializableTupleFloat(RowViewModel row, Type type, string name, object param,                      bool enabled) { if (param is SerializableTuple<float, float, float> tuple) { row.AddParameter(new ParameterFloatViewModel(row, name, tuple.Item1, tuple.Item2, tuple.Item3, enabled, -1)); } }
		internal static void AddParamSerializableTupleDouble(RowViewModel row, Type type, string name, object param,                     bool enabled) { if (param is SerializableTuple<double, double, double> tuple) { row.AddParameter(new ParameterDoubleViewModel(row, name, tuple.Item1, tuple.Item2, tuple.Item3, enabled, -1)); } }
		/// <summary>
		/// Item1 is the date, Item2 and Item3 the bounds.
		/// </summary>
		internal static void AddParamSerializableTupleDateTime(RowViewModel row, Type type, string name, object param,                   bool enabled) { if (param is SerializableTuple<DateTime, DateTime, DateTime> tuple) { row.AddParameter(new ParameterDateTimeViewModel(row, name, tuple.Item1, tuple.Item2, tuple.Item3, enabled)); } }

		/// <summary>
		/// Unlike AddParamTupleUnitValue this passes infinite bounds, so the value is limited by
		/// neither side.
		/// </summary>
		internal static void AddParamSerializableTupleUnitValue(RowViewModel row, Type type, string name, object param,                  bool enabled) { if (param is SerializableTuple<string, double> tuple) { row.AddParameter(new ParameterUnitValueViewModel(row, name, tuple.Item1, tuple.Item2, double.NegativeInfinity, double.PositiveInfinity, enabled)); } }
		/// <summary>
		/// Value-first layout with the string passed after the infinite bounds.
		/// </summary>
		internal static void AddParamSerializableTupleValueInnerUnit(RowViewModel row, Type type, string name, object param,             bool enabled) { if (param is SerializableTuple<double, string> tuple) { row.AddParameter(new ParameterUnitValueViewModel(row, name, tuple.Item1, double.NegativeInfinity, double.PositiveInfinity, tuple.Item2, enabled)); } }
		/// <summary>
		/// Explicit bounds replace the infinite ones; the items are string, value, minimum,
		/// maximum.
		/// </summary>
		internal static void AddParamSerializableTupleUnitValueRange(RowViewModel row, Type type, string name, object param,             bool enabled) { if (param is SerializableTuple<string, double, double, double> tuple) { row.AddParameter(new ParameterUnitValueViewModel(row, name, tuple.Item1, tuple.Item2, tuple.Item3, tuple.Item4, enabled)); } }
		internal static void AddParamSerializableTupleValueInnerRangeInnerUnit(RowViewModel row, Type type, string name, object param, bool enabled) { if (param is SerializableTuple<double, double, double, string> tuple) { row.AddParameter(new ParameterUnitValueViewModel(row, name, tuple.Item1, tuple.Item2, tuple.Item3, tuple.Item4, enabled)); } }
		
		/// <summary>
		/// The inner SerializableTuple is passed whole; a plain Tuple nested inside does not match
		/// this type.
		/// </summary>
		internal static void AddParamSerializableTupleUnitValueVariants(RowViewModel row, Type type, string name, object param,            bool enabled) { if (param is SerializableTuple<SerializableTuple<string, double>, IEnumerable<string>> tuple) { row.AddParameter(new ParameterUnitValueVariantsViewModel(row, name, tuple.Item1, tuple.Item2, double.NegativeInfinity, double.PositiveInfinity, enabled)); } }
		/// <summary>
		/// The outer Item3 and Item4 carry the bounds.
		/// </summary>
		internal static void AddParamSerializableTupleUnitValueVariantsRange(RowViewModel row, Type type, string name, object param,       bool enabled) { if (param is SerializableTuple<SerializableTuple<string, double>, IEnumerable<string>, double, double> tuple) { row.AddParameter(new ParameterUnitValueVariantsViewModel(row, name, tuple.Item1, tuple.Item2, tuple.Item3, tuple.Item4, enabled)); } }
		internal static void AddParamSerializableTupleValueInnerUnitVariants(RowViewModel row, Type type, string name, object param,     bool enabled) { if (param is SerializableTuple<SerializableTuple<double, string>, IEnumerable<string>> tuple) { row.AddParameter(new ParameterUnitValueVariantsViewModel(row, name, tuple.Item1, tuple.Item2, double.NegativeInfinity, double.PositiveInfinity, enabled)); } }
		internal static void AddParamSerializableTupleValueInnerUnitVariantsRange(RowViewModel row, Type type, string name, object param, bool enabled) { if (param is SerializableTuple<SerializableTuple<double, string>, IEnumerable<string>, double, double> tuple) { row.AddParameter(new ParameterUnitValueVariantsViewModel(row, name, tuple.Item1, tuple.Item2, tuple.Item3, tuple.Item4, enabled)); } }

		/// <summary>
		/// The int takes the position the string has in AddParamSerializableTupleUnitValue.
		/// </summary>
		internal static void AddParamSerializableTupleTypeValue(RowViewModel row, Type type, string name, object param,                     bool enabled) { if (param is SerializableTuple<int, double> tuple) { row.AddParameter(new ParameterUnitValueViewModel(row, name, tuple.Item1, tuple.Item2, double.NegativeInfinity, double.PositiveInfinity, enabled)); } }
		internal static void AddParamSerializableTupleValueInnerType(RowViewModel row, Type type, string name, object param,            bool enabled) { if (param is SerializableTuple<double, int> tuple) { row.AddParameter(new ParameterUnitValueViewModel(row, name, tuple.Item1, double.NegativeInfinity, double.PositiveInfinity, tuple.Item2, enabled)); } }
		/// <summary>
		/// Items are int, value, minimum, maximum.
		/// </summary>
		internal static void AddParamSerializableTupleTypeValueRange(RowViewModel row, Type type, string name, object param,             bool enabled) { if (param is SerializableTuple<int, double, double, double> tuple) { row.AddParameter(new ParameterUnitValueViewModel(row, name, tuple.Item1, tuple.Item2, tuple.Item3, tuple.Item4, enabled)); } }
		internal static void AddParamSerializableTupleValueInnerRangeInnerType(RowViewModel row, Type type, string name, object param,  bool enabled) { if (param is SerializableTuple<double, double, double, int> tuple) { row.AddParameter(new ParameterUnitValueViewModel(row, name, tuple.Item1, tuple.Item2, tuple.Item3, tuple.Item4, enabled)); } }

		/// <summary>
		/// Inner pair of int and double, outer sequence of strings, infinite bounds.
		/// </summary>
		internal static void AddParamSerializableTupleTypeValueVariants(RowViewModel row, Type type, string name, object param,             bool enabled) { if (param is SerializableTuple<SerializableTuple<int, double>, IEnumerable<string>> tuple) { row.AddParameter(new ParameterUnitValueVariantsViewModel(row, name, tuple.Item1, tuple.Item2, double.NegativeInfinity, double.PositiveInfinity, enabled)); } }
		internal static void AddParamSerializableTupleTypeValueVariantsRange(RowViewModel row, Type type, string name, object param,        bool enabled) { if (param is SerializableTuple<SerializableTuple<int, double>, IEnumerable<string>, double, double> tuple) { row.AddParameter(new ParameterUnitValueVariantsViewModel(row, name, tuple.Item1, tuple.Item2, tuple.Item3, tuple.Item4, enabled)); } }
		internal static void AddParamSerializableTupleValueInnerTypeVariants(RowViewModel row, Type type, string name, object param,     bool enabled) { if (param is SerializableTuple<SerializableTuple<double, int>, IEnumerable<string>> tuple) { row.AddParameter(new ParameterUnitValueVariantsViewModel(row, name, tuple.Item1, tuple.Item2, double.NegativeInfinity, double.PositiveInfinity, enabled)); } }
		internal static void AddParamSerializableTupleValueInnerTypeVariantsRange(RowViewModel row, Type type, string name, object param,bool enabled) { if (param is SerializableTuple<SerializableTuple<double, int>, IEnumerable<string>, double, double> tuple) { row.AddParameter(new ParameterUnitValueVariantsViewModel(row, name, tuple.Item1, tuple.Item2, tuple.Item3, tuple.Item4, enabled)); } }

		/// <summary>
		/// Three leading items, so the infinite bounds fill the fourth and fifth constructor
		/// arguments.
		/// </summary>
		internal static void AddParamSerializableTupleTypeUnitValue(RowViewModel row, Type type, string name, object param,              bool enabled) { if (param is SerializableTuple<int, string, double> tuple) { row.AddParameter(new ParameterUnitValueViewModel(row, name, tuple.Item1, tuple.Item2, tuple.Item3, double.NegativeInfinity, double.PositiveInfinity, enabled)); } }
		/// <summary>
		/// Value first, then the infinite bounds, then the int and string.
		/// </summary>
		internal static void AddParamSerializableTupleValueInnerTypeUnit(RowViewModel row, Type type, string name, object param,              bool enabled) { if (param is SerializableTuple<double, int, string> tuple) { row.AddParameter(new ParameterUnitValueViewModel(row, name, tuple.Item1, double.NegativeInfinity, double.PositiveInfinity, tuple.Item2, tuple.Item3, enabled)); } }
		/// <summary>
		/// Items are int, string, value, minimum, maximum.
		/// </summary>
		internal static void AddParamSerializableTupleTypeUnitValueRange(RowViewModel row, Type type, string name, object param,           bool enabled) { if (param is SerializableTuple<int, string, double, double, double> tuple) { row.AddParameter(new ParameterUnitValueViewModel(row, name, tuple.Item1, tuple.Item2, tuple.Item3, tuple.Item4, tuple.Item5, enabled)); } }
		internal static void AddParamSerializableTupleValueInnerRangeInnerTypeUnit(RowViewModel row, Type type, string name, object param,  bool enabled) { if (param is SerializableTuple<double, double, double, int, string> tuple) { row.AddParameter(new ParameterUnitValueViewModel(row, name, tuple.Item1, tuple.Item2, tuple.Item3, tuple.Item4, tuple.Item5, enabled)); } }

		/// <summary>
		/// The inner three-item SerializableTuple is passed whole with the string sequence.
		/// </summary>
		internal static void AddParamSerializableTupleTypeUnitValueVariants(RowViewModel row, Type type, string name, object param,             bool enabled) { if (param is SerializableTuple<SerializableTuple<int, string, double>, IEnumerable<string>> tuple) { row.AddParameter(new ParameterUnitValueVariantsViewModel(row, name, tuple.Item1, tuple.Item2, double.NegativeInfinity, double.PositiveInfinity, enabled)); } }
		internal static void AddParamSerializableTupleTypeUnitValueVariantsRange(RowViewModel row, Type type, string name, object param,        bool enabled) { if (param is SerializableTuple<SerializableTuple<int, string, double>, IEnumerable<string>, double, double> tuple) { row.AddParameter(new ParameterUnitValueVariantsViewModel(row, name, tuple.Item1, tuple.Item2, tuple.Item3, tuple.Item4, enabled)); } }
		internal static void AddParamSerializableTupleValueInnerTypeUnitVariants(RowViewModel row, Type type, string name, object param,     bool enabled) { if (param is SerializableTuple<SerializableTuple<double, int, string>, IEnumerable<string>> tuple) { row.AddParameter(new ParameterUnitValueVariantsViewModel(row, name, tuple.Item1, tuple.Item2, double.NegativeInfinity, double.PositiveInfinity, enabled)); } }
		internal static void AddParamSerializableTupleValueInnerTypeUnitVariantsRange(RowViewModel row, Type type, string name, object param,bool enabled) { if (param is SerializableTuple<SerializableTuple<double, int, string>, IEnumerable<string>, double, double> tuple) { row.AddParameter(new ParameterUnitValueVariantsViewModel(row, name, tuple.Item1, tuple.Item2, tuple.Item3, tuple.Item4, enabled)); } }

		/// <summary>
		/// As in AddParamTupleVariantsFileSystemInfo, the fourth argument is null.
		/// </summary>
		internal static void AddParamSerializableTupleVariantsFileSystemInfo(RowViewModel row, Type type, string name, object param,        bool enabled) { if (param is SerializableTuple<FileSystemInfo, IEnumerable<FileSystemInfo>> tuple) { row.AddParameter(new ParameterEditableVariantsViewModelFileSystemInfo(row, name, tuple.Item1, tuple.Item2, null, enabled)); } }
		/// <summary>
		/// Requires a string[] second item, not a general sequence.
		/// </summary>
		internal static void AddParamSerializableTupleSwitchableVariantsString(RowViewModel row, Type type, string name, object param,   bool enabled) { if (param is SerializableTuple<string, string[]> tuple) { row.AddParameter(new ParameterSwitchableVariantsViewModelString(row, name, tuple.Item1, tuple.Item2, enabled)); } }
		internal static void AddParamSerializableTupleSwitchableVariantsObject(RowViewModel row, Type type, string name, object param,   bool enabled) { if (param is SerializableTuple<object, object[]> tuple) { row.AddParameter(new ParameterSwitchableVariantsViewModelObject(row, name, tuple.Item1, tuple.Item2, enabled)); } }
		/// <summary>
		/// Takes any IEnumerable&lt;string&gt; as declared, handed on without copying.
		/// </summary>
		internal static void AddParamSerializableTupleVariantsString(RowViewModel row, Type type, string name, object param,            bool enabled) { if (param is SerializableTuple<string, IEnumerable<string>> tuple) { row.AddParameter(new ParameterEditableVariantsViewModelString(row, name, tuple.Item1, tuple.Item2, enabled)); } }
		internal static void AddParamSerializableTupleVariantsInt(RowViewModel row, Type type, string name, object param,               bool enabled) { if (param is SerializableTuple<int, IEnumerable<int>> tuple) { row.AddParameter(new ParameterEditableVariantsViewModelInt(row, name, tuple.Item1, tuple.Item2, enabled)); } }
		internal static void AddParamSerializableTupleVariantsObject(RowViewModel row, Type type, string name, object param,            bool enabled) { if (param is SerializableTuple<object, IEnumerable<object>> tuple) { row.AddParameter(new ParameterVariantsViewModelObject(row, name, tuple.Item1, tuple.Item2, enabled)); } }

		/// <summary>
		/// SerializableTuple form of AddParamTupleObjectTypedCollection, with the same uncopied
		/// collection and the same 0.
		/// </summary>
		internal static void AddParamSerializableTupleObjectTypedCollection(RowViewModel row, Type type, string name, object param, bool enabled)
		{
			if (param is SerializableTuple<IEnumerable, Type> tuple)
			{
				row.AddParameter(new ParameterTypedCollectionViewModel(row, name, tuple.Item1, tuple.Item2, 0, enabled));
			}
		}

		#endregion serializable tuples
		
		#region override tuples

		/// <summary>
		/// ValueRange items follow the value, minimum, maximum order of the tuple methods above.
		/// </summary>
		internal static void AddParamValueRangeInt(RowViewModel row, Type type, string name, object param,       bool enabled) { if (param is ValueRange<int> tuple) { row.AddParameter(new ParameterIntViewModel(row, name, tuple.Item1, tuple.Item2, tuple.Item3, enabled)); } }
		internal static void AddParamValueRangeUInt(RowViewModel row, Type type, string name, object param,      bool enabled) { if (param is ValueRange<uint> tuple) { row.AddParameter(new ParameterUIntViewModel(row, name, tuple.Item1, tuple.Item2, tuple.Item3, enabled)); } }
		/// <summary>
		/// The range must be ValueRange&lt;float&gt; exactly; a ValueRange&lt;double&gt; goes to
		/// AddParamValueRangeDouble.
		/// </summary>
		internal static void AddParamValueRangeFloat(RowViewModel row, Type type, string name, object param,     bool enabled) { if (param is ValueRange<float> tuple) { row.AddParameter(new ParameterFloatViewModel(row, name, tuple.Item1, tuple.Item2, tuple.Item3, enabled, -1)); } }
		internal static void AddParamValueRangeDouble(RowViewModel row, Type type, string name, object param,    bool enabled) { if (param is ValueRange<double> tuple) { row.AddParameter(new ParameterDoubleViewModel(row, name, tuple.Item1, tuple.Item2, tuple.Item3, enabled, -1)); } }
		/// <summary>
		/// Item1 is the date, Item2 and Item3 the bounds.
		/// </summary>
		internal static void AddParamValueRangeDateTime(RowViewModel row, Type type, string name, object param,  bool enabled) { if (param is ValueRange<DateTime> tuple) { row.AddParameter(new ParameterDateTimeViewModel(row, name, tuple.Item1, tuple.Item2, tuple.Item3, enabled)); } }
		/// <summary>
		/// The bounds are read with .Value, which throws InvalidOperationException when either is
		/// null, so only Item1 may be unset.
		/// </summary>
		internal static void AddParamValueRangeDoubleNull(RowViewModel row, Type type, string name, object param,bool enabled) { if (param is ValueRange<double?> tuple) { row.AddParameter(new ParameterDoubleNullViewModel(row, name, tuple.Item1, tuple.Item2.Value, tuple.Item3.Value, enabled, -1)); } }
		/// <summary>
		/// The override types follow the item order of their Tuple counterparts, with infinite
		/// bounds where none are given.
		/// </summary>
		internal static void AddParamUnitValue(RowViewModel row, Type type, string name, object param,          bool enabled) { if (param is UnitValue tuple) { row.AddParameter(new ParameterUnitValueViewModel(row, name, tuple.Item1, tuple.Item2, double.NegativeInfinity, double.PositiveInfinity, enabled)); } }
		internal static void AddParamBaseValueUnit(RowViewModel row, Type type, string name, object param,      bool enabled) { if (param is BaseValueUnit tuple) { row.AddParameter(new ParameterUnitValueViewModel(row, name, tuple.Item1, double.NegativeInfinity, double.PositiveInfinity, tuple.Item2, enabled)); } }
		/// <summary>
		/// Explicit bounds come from the type's Item3 and Item4.
		/// </summary>
		internal static void AddParamUnitValueRange(RowViewModel row, Type type, string name, object param,    bool enabled) { if (param is UnitValueRange tuple) { row.AddParameter(new ParameterUnitValueViewModel(row, name, tuple.Item1, tuple.Item2, tuple.Item3, tuple.Item4, enabled)); } }
		internal static void AddParamBaseValueRangeUnit(RowViewModel row, Type type, string name, object param,bool enabled) { if (param is BaseValueRangeUnit tuple) { row.AddParameter(new ParameterUnitValueViewModel(row, name, tuple.Item1, tuple.Item2, tuple.Item3, tuple.Item4, enabled)); } }
		/// <summary>
		/// Item1 and Item2 are handed over as they are, together with infinite bounds.
		/// </summary>
		internal static void AddParamUnitValueVariants(RowViewModel row, Type type, string name, object param,            bool enabled) { if (param is UnitValueVariants tuple) { row.AddParameter(new ParameterUnitValueVariantsViewModel(row, name, tuple.Item1, tuple.Item2, double.NegativeInfinity, double.PositiveInfinity, enabled)); } }
		internal static void AddParamUnitValueVariantsRange(RowViewModel row, Type type, string name, object param,       bool enabled) { if (param is UnitValueVariantsRange tuple) { row.AddParameter(new ParameterUnitValueVariantsViewModel(row, name, tuple.Item1, tuple.Item2, tuple.Item3, tuple.Item4, enabled)); } }
		internal static void AddParamBaseValueUnitVariants(RowViewModel row, Type type, string name, object param,    bool enabled) { if (param is BaseValueUnitVariants tuple) { row.AddParameter(new ParameterUnitValueVariantsViewModel(row, name, tuple.Item1, tuple.Item2, double.NegativeInfinity, double.PositiveInfinity, enabled)); } }
		internal static void AddParamBaseValueUnitVariantsRange(RowViewModel row, Type type, string name, object param,bool enabled) { if (param is BaseValueUnitVariantsRange tuple) { row.AddParameter(new ParameterUnitValueVariantsViewModel(row, name, tuple.Item1, tuple.Item2, tuple.Item3, tuple.Item4, enabled)); } }

		/// <summary>
		/// Same layout as AddParamUnitValue with the int-based override type.
		/// </summary>
		internal static void AddParamTypeValue(RowViewModel row, Type type, string name, object param,           bool enabled) { if (param is TypeValue tuple) { row.AddParameter(new ParameterUnitValueViewModel(row, name, tuple.Item1, tuple.Item2, double.NegativeInfinity, double.PositiveInfinity, enabled)); } }
		internal static void AddParamBaseValueType(RowViewModel row, Type type, string name, object param,        bool enabled) { if (param is BaseValueType tuple) { row.AddParameter(new ParameterUnitValueViewModel(row, name, tuple.Item1, double.NegativeInfinity, double.PositiveInfinity, tuple.Item2, enabled)); } }
		/// <summary>
		/// Items one to four go straight to the constructor.
		/// </summary>
		internal static void AddParamTypeValueRange(RowViewModel row, Type type, string name, object param,      bool enabled) { if (param is TypeValueRange tuple) { row.AddParameter(new ParameterUnitValueViewModel(row, name, tuple.Item1, tuple.Item2, tuple.Item3, tuple.Item4, enabled)); } }
		internal static void AddParamBaseValueRangeType(RowViewModel row, Type type, string name, object param, bool enabled) { if (param is BaseValueRangeType tuple) { row.AddParameter(new ParameterUnitValueViewModel(row, name, tuple.Item1, tuple.Item2, tuple.Item3, tuple.Item4, enabled)); } }
		internal static void AddParamTypeValueVariants(RowViewModel row, Type type, string name, object param,         bool enabled) { if (param is TypeValueVariants tuple) { row.AddParameter(new ParameterUnitValueVariantsViewModel(row, name, tuple.Item1, tuple.Item2, double.NegativeInfinity, double.PositiveInfinity, enabled)); } }
		internal static void AddParamTypeValueVariantsRange(RowViewModel row, Type type, string name, object param,    bool enabled) { if (param is TypeValueVariantsRange tuple) { row.AddParameter(new ParameterUnitValueVariantsViewModel(row, name, tuple.Item1, tuple.Item2, tuple.Item3, tuple.Item4, enabled)); } }
		internal static void AddParamBaseValueTypeVariants(RowViewModel row, Type type, string name, object param,    bool enabled) { if (param is BaseValueTypeVariants tuple) { row.AddParameter(new ParameterUnitValueVariantsViewModel(row, name, tuple.Item1, tuple.Item2, double.NegativeInfinity, double.PositiveInfinity, enabled)); } }
		internal static void AddParamBaseValueTypeVariantsRange(RowViewModel row, Type type, string name, object param,bool enabled) { if (param is BaseValueTypeVariantsRange tuple) { row.AddParameter(new ParameterUnitValueVariantsViewModel(row, name, tuple.Item1, tuple.Item2, tuple.Item3, tuple.Item4, enabled)); } }

		/// <summary>
		/// Three leading items, then infinite bounds.
		/// </summary>
		internal static void AddParamTypeUnitValue(RowViewModel row, Type type, string name, object param,          bool enabled) { if (param is TypeUnitValue tuple) { row.AddParameter(new ParameterUnitValueViewModel(row, name, tuple.Item1, tuple.Item2, tuple.Item3, double.NegativeInfinity, double.PositiveInfinity, enabled)); } }
		internal static void AddParamBaseValueTypeUnit(RowViewModel row, Type type, string name, object param,      bool enabled) { if (param is BaseValueTypeUnit tuple) { row.AddParameter(new ParameterUnitValueViewModel(row, name, tuple.Item1, double.NegativeInfinity, double.PositiveInfinity, tuple.Item2, tuple.Item3, enabled)); } }
		/// <summary>
		/// All five items are passed in order.
		/// </summary>
		internal static void AddParamTypeUnitValueRange(RowViewModel row, Type type, string name, object param,     bool enabled) { if (param is TypeUnitValueRange tuple) { row.AddParameter(new ParameterUnitValueViewModel(row, name, tuple.Item1, tuple.Item2, tuple.Item3, tuple.Item4, tuple.Item5, enabled)); } }
		internal static void AddParamBaseValueRangeTypeUnit(RowViewModel row, Type type, string name, object param,bool enabled) { if (param is BaseValueRangeTypeUnit tuple) { row.AddParameter(new ParameterUnitValueViewModel(row, name, tuple.Item1, tuple.Item2, tuple.Item3, tuple.Item4, tuple.Item5, enabled)); } }
		
		/// <summary>
		/// Item1 and Item2 are passed whole, with infinite bounds.
		/// </summary>
		internal static void AddParamTypeUnitValueVariants(RowViewModel row, Type type, string name, object param,           bool enabled) { if (param is TypeUnitValueVariants tuple) { row.AddParameter(new ParameterUnitValueVariantsViewModel(row, name, tuple.Item1, tuple.Item2, double.NegativeInfinity, double.PositiveInfinity, enabled)); } }
		internal static void AddParamTypeUnitValueVariantsRange(RowViewModel row, Type type, string name, object param,      bool enabled) { if (param is TypeUnitValueVariantsRange tuple) { row.AddParameter(new ParameterUnitValueVariantsViewModel(row, name, tuple.Item1, tuple.Item2, tuple.Item3, tuple.Item4, enabled)); } }
		internal static void AddParamBaseValueTypeUnitVariants(RowViewModel row, Type type, string name, object param,      bool enabled) { if (param is BaseValueTypeUnitVariants tuple) { row.AddParameter(new ParameterUnitValueVariantsViewModel(row, name, tuple.Item1, tuple.Item2, double.NegativeInfinity, double.PositiveInfinity, enabled)); } }
		internal static void AddParamBaseValueTypeUnitVariantsRange(RowViewModel row, Type type, string name, object param, bool enabled) { if (param is BaseValueTypeUnitVariantsRange tuple) { row.AddParameter(new ParameterUnitValueVariantsViewModel(row, name, tuple.Item1, tuple.Item2, tuple.Item3, tuple.Item4, enabled)); } }
		
		/// <summary>
		/// Generic ValueVariants counterpart of the FileSystemInfo variants methods; the fourth
		/// argument stays null.
		/// </summary>
		internal static void AddParamValueVariantsFileSystemInfo(RowViewModel row, Type type, string name, object param,  bool enabled) { if (param is ValueVariants<FileSystemInfo> tuple) { row.AddParameter(new ParameterEditableVariantsViewModelFileSystemInfo(row, name, tuple.Item1, tuple.Item2, null, enabled)); } }
		/// <summary>
		/// Switchable variants use their own view model, separate from the editable
		/// ValueVariants&lt;string&gt; case.
		/// </summary>
		internal static void AddParamValueSwitchableVariantsString(RowViewModel row, Type type, string name, object param, bool enabled) { if (param is ValueSwitchableVariants<string> tuple) { row.AddParameter(new ParameterSwitchableVariantsViewModelString(row, name, tuple.Item1, tuple.Item2, enabled)); } }
		internal static void AddParamValueSwitchableVariantsObject(RowViewModel row, Type type, string name, object param, bool enabled) { if (param is ValueSwitchableVariants<object> tuple) { row.AddParameter(new ParameterSwitchableVariantsViewModelObject(row, name, tuple.Item1, tuple.Item2, enabled)); } }
		internal static void AddParamValueVariantsString(RowViewModel row, Type type, string name, object param,         bool enabled) { if (param is ValueVariants<string> tuple) { row.AddParameter(new ParameterEditableVariantsViewModelString(row, name, tuple.Item1, tuple.Item2, enabled)); } }
		/// <summary>
		/// Item1 is the current int, Item2 its alternatives.
		/// </summary>
		internal static void AddParamValueVariantsInt(RowViewModel row, Type type, string name, object param,            bool enabled) { if (param is ValueVariants<int> tuple) { row.AddParameter(new ParameterEditableVariantsViewModelInt(row, name, tuple.Item1, tuple.Item2, enabled)); } }
		internal static void AddParamValueVariantsObject(RowViewModel row, Type type, string name, object param,         bool enabled) { if (param is ValueVariants<object> tuple) { row.AddParameter(new ParameterVariantsViewModelObject(row, name, tuple.Item1, tuple.Item2, enabled)); } }

		/// <summary>
		/// Item1 is the collection and Item2 the element type; neither is copied.
		/// </summary>
		internal static void AddParamTypedCollection(RowViewModel row, Type type, string name, object param, bool enabled)  { if (param is CollectionType tuple) { row.AddParameter(new ParameterTypedCollectionViewModel(row, name, tuple.Item1, tuple.Item2, 0, enabled)); } }


		#endregion override tuples



		/// <summary>
		/// Picks the view model from the first element: a non-null first element gives a typed
		/// collection whose element type is that element's runtime type; an empty collection or a
		/// null first element gives an untyped one. For a list holding 3 and "a", the element type
		/// is int, taken from the first item only.
		/// </summary>
		internal static void AddParamObjectCollection(RowViewModel row, Type type, string name, object param, bool enabled)
		{
			// The as cast gives null for non-enumerable values; the GetEnumerator call on the next
			// line needs a real collection.
			var tuple = param as IEnumerable;
			var enumerator = tuple.GetEnumerator();
			object firstObject = null;
			if (enumerator != null)
			{
				// Only the first element is read; the rest of the sequence is left for the view
				// model.
				if (enumerator.MoveNext())
				{
					firstObject = enumerator.Current;
				}
			}

			if (firstObject != null)
			{
				var compareType = firstObject.GetType();
				// The original collection is passed, not a CopyIEnumerable snapshot as in
				// AddParamObject.
				row.AddParameter(new ParameterTypedCollectionViewModel(row, name, tuple, compareType, 0, enabled));
			}
			else
			{
				// Reached both for an empty collection and for one whose first element is null, so
				// [null, 5] is treated as untyped.
				row.AddParameter(new ParameterCollectionViewModel(row, name, tuple, 0, enabled));
			}
		}

		/// <summary>
		/// Checks run in a fixed order: the declared type decides enum, class and array, while the
		/// runtime value decides IList and IEnumerable. A declared interface type such as
		/// IList&lt;int&gt; is not a class, so it skips the collection branches and ends in the
		/// last else branch.
		/// </summary>
		internal static void AddParamObject(RowViewModel row, Type type, string name, object param, bool enabled) {
			// The enum check comes first because an enum is a value type and would otherwise reach
			// the generic object view model.
			if (type.IsEnum) { row.AddParameter(new ParameterEnumViewModel(row, name, param as Enum, enabled)); }
			else if (type.IsClass)
			{
				// Arrays are tested before IList, which every array also implements, so they keep
				// their element type from GetElementType.
				if(type.IsArray)
				{
					// For an int[] of length 3, the element type is int and the length argument is
					// 3.
					row.AddParameter(new ParameterTypedCollectionViewModel(row, name, CopyIEnumerable(param as Array), type.GetElementType(), (param as Array).Length, enabled));
				}
				else if (param is IList)
				{
					var list = param as IList;
					// The element type is the first generic argument of the declared type, so
					// List<string> gives string and a non-generic ArrayList gives null. Fixed-size
					// or read-only lists pass their Count; growable lists pass -1, so a
					// List<string> with four items passes -1.
					row.AddParameter(new ParameterTypedCollectionViewModel(row, name, CopyIEnumerable(list), type.GenericTypeArguments.FirstOrDefault(), ((list.IsFixedSize || list.IsReadOnly) ? list.Count : -1), enabled));
				}
				else if (param is IEnumerable)
				{
					// Any other enumerable, such as a Dictionary, which is not an IList, gets the
					// locked view model; a string also lands here, since it is enumerable and has
					// no generic arguments, so its element type is null.
					row.AddParameter(new ParameterLockedTypedCollectionViewModel(row, name, CopyIEnumerable(param as IEnumerable), type.GenericTypeArguments.FirstOrDefault(), enabled));
				}
				else if (param != null)
				{
					// A plain class instance is wrapped as a one-element array, with the declared
					// type as its element type; a null value of a non-array class type adds
					// nothing.
					row.AddParameter(new ParameterLockedTypedCollectionViewModel(row, name, new object[1] {param}, type, enabled));
				}
			}
			else {
				// Non-enum value types and interface-typed declarations end here, with the value
				// passed unchanged.
				row.AddParameter(new ParameterViewModelObject(row, name, param, enabled));
			}
		}
		/// <summary>
		/// Copies the items into a new List&lt;object&gt;, so later changes to the source do not
		/// reach the view model, and edits through the view model do not change the source list.
		/// Value-type items are boxed, and a null source yields an empty list instead of throwing.
		/// </summary>
		internal static IEnumerable CopyIEnumerable(IEnumerable array)
		{
			List<object> temp = new List<object>();
			if(array != null)
			{
				foreach(var item in array)
				{
					temp.Add(item);
				}
			}
			return (temp);
		}
	}
}
