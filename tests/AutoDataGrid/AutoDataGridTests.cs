/*
 * Each fact builds its own grid, cells or columns and checks the values and messages that the view
 * models give back: unit conversion and validation of cells, the sort cycle, saving and reading
 * back a table, deep copies of collection items, unit format settings and the language switch.
 * Facts that touch shared state, namely the static denominator table, the thread's UI culture and
 * files in the temp folder, put it back in a finally block so that other facts see it unchanged.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Resources;
using System.Threading;
using System.Windows.Input;
using AutoDataGrid.ExampleData;
using AutoDataGrid.Models;
using AutoDataGrid.Resources;
using AutoDataGrid.ViewModels;
using CommonConverters;
using Xunit;

namespace AutoDataGrid.Tests
{
    // WPF is absent under Mono: rows (RowViewModel's type initializer names ImageSource) cannot be
    // built here, so these tests follow the jobs' paths that avoid WPF types: cells on their own,
    // column settings, sorting state, copies, unit tables and the language switch.
    public class AutoDataGridTests
    {
        [Fact]
        public void UnitCellConvertsBetweenShownUnitAndBaseUnit()
        {
            // The third argument is the unit type and the fourth the value in its base unit. Type
            // 1 shows metres, so 1.5 m read in millimetres is 1500, and 250 mm entered is kept as
            // 0.25 in ValueInner.
            var cell = new ParameterUnitValueViewModel(null, "Length", 1, 1.5);
            Assert.Equal("m", cell.Unit);

            cell.UnitChange = "mm";
            Assert.Equal(1500, cell.Value, 9);

            cell.Value = 250;
            Assert.Equal(0.25, cell.ValueInner, 9);
            Assert.Null(cell.ValidateUnit());
        }

        [Fact]
        public void UnitOfAnotherTypeSwitchesTheCellTypeAndUnknownUnitIsAnError()
        {
            // The cell starts as type 1 holding π. Choosing "°" moves it to type 2, where π reads
            // as 180, so π is taken as radians. An unknown unit shows the base value π again, and
            // ValidateUnit names the unit it could not use.
            var cell = new ParameterUnitValueViewModel(null, "Angle", 1, Math.PI);

            cell.UnitChange = "°";
            Assert.Equal(2, cell.UnitType);
            Assert.Equal(180, cell.Value, 9);

            cell.UnitChange = "parsec";
            Assert.Equal(Math.PI, cell.Value, 9);
            Assert.Contains("parsec", cell.ValidateUnit());
        }

        [Fact]
        public void TypeAndValueOfACellAreKeptInTheBaseUnit()
        {
            // TypeValue gives the unit type and the base-unit value. Building a new cell from that
            // pair and viewing it in degrees must give back the 10 that was entered.
            var cell = new ParameterUnitValueViewModel(null, "Angle", 2, 0.0);
            cell.UnitChange = "°";
            cell.Value = 10;

            var kept = cell.TypeValue;
            var read = new ParameterUnitValueViewModel(null, "Angle", kept.Item1, kept.Item2);
            read.UnitChange = "°";
            Assert.Equal(10, read.Value, 9);
        }

        [Fact]
        public void CellOutOfRangeReportsItsErrorWithTheRowName()
        {
            // 5 lies outside the range 0 to 3. The "Value" indexer gives a message that names the
            // cell, Error gives the same text, and ValidateErrors puts the given row label and ":
            // " ahead of it. Once the value is 2, all three are empty.
            var cell = new ParameterDoubleViewModel(null, "Width", 5, 0, 3);

            Assert.Contains("Width", cell["Value"]);
            Assert.Equal(cell["Value"], cell.Error);
            Assert.Equal("Row 1: " + cell.ValidateValue(), cell.ValidateErrors("Row 1").Single());

            cell.Value = 2;
            Assert.Null(cell["Value"]);
            Assert.Empty(cell.ValidateErrors("Row 1"));
        }

        [Fact]
        public void HiddenCellReportsNoErrors()
        {
            // 50 is above the maximum of 10, so ValidateValue still reports it. A hidden cell must
            // still give no errors from ValidateErrors, which is the list the grid collects.
            var cell = new ParameterIntViewModel(null, "Count", 50, 0, 10);
            cell.Visibility = false;

            Assert.NotNull(cell.ValidateValue());
            Assert.Empty(cell.ValidateErrors("Row 1"));
        }

        [Fact]
        public void SortCommandCyclesTheOrderOfOneColumn()
        {
            // The command's parameter is a column name, and only one column is sorted at a time.
            // Choosing B clears A back to None, and repeated choices of one column cycle None,
            // Ascending, Descending, None.
            var a = new ColumnViewModel("A");
            var b = new ColumnViewModel("B");
            var grid = new DataGridViewModel(new RowViewModel[0], new[] { a, b });
            ICommand sort = grid.SortCommand;

            sort.Execute("A");
            Assert.Equal(Order.Ascending, a.Order);

            sort.Execute("B");
            Assert.Equal(Order.None, a.Order);
            Assert.Equal(Order.Ascending, b.Order);

            sort.Execute("B");
            Assert.Equal(Order.Descending, b.Order);
            // A descending column shows its name followed by the localized descending text.
            Assert.Equal("B" + Texts.OrderDescending, b.SortColumnName);

            sort.Execute("B");
            Assert.Equal(Order.None, b.Order);
        }

        [Fact]
        public void SavedTableGivesBackItsRecordsAndColumnSettings()
        {
            // A GUID name under the temp folder keeps parallel or repeated runs from sharing a
            // file. The file carries the grid's own extension so that its name, without that
            // extension, can be checked against the grid's Name after Serialize.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + "." + DataGridViewModel.DefaultFileExtension);
            try
            {
                var grid = new DataGridViewModel(new RowViewModel[0], new[]
                {
                    new ColumnViewModel("A") { Visibility = false, Unit = "mm" },
                    new ColumnViewModel("B")
                });
                grid.Serialize(file);
                Assert.Equal(Path.GetFileNameWithoutExtension(file), grid.Name);
                Assert.Empty(DataGridViewModel.DeserializeRecords(file).Cast<object>());

                IEnumerable<ColumnViewModel> columns = null;
                // SetColumns fills the null reference with the saved columns in saved order,
                // keeping A's hidden state and its "mm" unit.
                DataGridViewModel.ProcessColumns(file, ref columns, DataGridViewModel.ColumnsMode.SetColumns);
                Assert.Equal(new[] { "A", "B" }, columns.Select(item => item.Name));
                Assert.False(columns.First().Visibility);
                Assert.Equal("mm", columns.First().Unit);

                IEnumerable<ColumnViewModel> removed = new[] { new ColumnViewModel("A") };
                // RemoveColumns hands back the saved columns minus those passed in, so removing A
                // leaves only B.
                DataGridViewModel.ProcessColumns(file, ref removed, DataGridViewModel.ColumnsMode.RemoveColumns);
                Assert.Equal(new[] { "B" }, removed.Select(item => item.Name));
            }
            finally
            {
                // File.Delete does not throw for a file that was never written, so both deletes
                // are harmless whatever the test reached.
                File.Delete(file);
                File.Delete(file + ".settings");
            }
        }

        [Fact]
        public void CollectionCellEditsDeepCopiesOfItsItems()
        {
            // A depth two below _maxDepth gives the item children, so the first child can be
            // compared at a second level. The copy and its child must be new objects that carry
            // equal values.
            var source = new[] { new ExampleData.ExampleData(ExampleData.ExampleData._maxDepth - 2) };

            var copy = ParameterCollectionViewModel.CollectionCopy(source).Cast<ExampleData.ExampleData>().Single();
            var child = source[0].Items.Cast<ExampleData.ExampleData>().First();
            var childCopy = copy.Items.Cast<ExampleData.ExampleData>().First();

            Assert.NotSame(source[0], copy);
            Assert.Equal(source[0].Int, copy.Int);
            Assert.NotSame(child, childCopy);
            Assert.Equal(child.UnitValue, childCopy.UnitValue);
        }

        public class NotSerializable
        {
            public List<int> Values { get; set; } = new List<int> { 1, 2 };
            public int Number { get; set; } = 3;
        }

        [Fact]
        public void CollectionCellCopiesAnItemThatIsNotSerializableByItsProperties()
        {
            // The class has no Serializable attribute. The copy still has Number 3 and the values
            // 1 and 2, but in a new list, so the list is copied and not shared.
            var model = new NotSerializable();

            var copy = (NotSerializable)ParameterCollectionViewModel.CollectionCopy(new[] { model }).Cast<object>().Single();

            Assert.Equal(3, copy.Number);
            Assert.Equal(model.Values, copy.Values);
            Assert.NotSame(model.Values, copy.Values);
        }

        [Fact]
        public void UnitSettingsConfirmedForSomeTypesKeepTheFormatsOfTheOthers()
        {
            // The key is unit type 1 and "mm". Confirming settings for no unit types, the empty
            // array, must leave this denominator of 8 in the static table, and the finally block
            // removes it again so that later facts see the table as before.
            var key = Tuple.Create(1, "mm");
            FormatTypedConverter.SetDenominator(key, 8);
            try
            {
                new AutoDataGrid.ViewModels.UnitSettings.UnitSettingsViewModelWithBaseUnit(new int[0]).UpdateSettings();
                Assert.Equal(8u, FormatTypedConverter.Denominators[key]);
            }
            finally { FormatTypedConverter.RemoveDenominator(key); }
        }

        [Fact]
        public void UnitSettingsRowsComeFromTheUnitTables()
        {
            // The row for unit type 1 selects "m" by default, and its "mm" entry takes its scale
            // from UnitConverter.ScaleValues.
            var settings = new FormatConverterSettings<UnitTypeSettingsWithDisplayUnit>();

            var length = settings.Single(item => item.UnitType == 1);
            Assert.Equal("m", length.Unit.SelectedValue);
            Assert.Equal(UnitConverter.ScaleValues[1]["mm"], length.Items.Single(item => item.Unit.Item1 == "mm").Scale);
        }

        /// <summary>
        /// Thin subclasses let the test make instances of the selector and translated view model
        /// bases.
        /// </summary>
        public class Selector : BaseViewModelWithTranslatorSingletonPlainLanguageSelector
        {
            public Selector(IEnumerable<CultureInfo> languages) : base(languages) { }
        }

        public class Translated : BaseViewModelWithTranslatorSingletonPlain { }

        /// <summary>
        /// Each lookup returns the culture's name, a space, then the key. This shows which culture
        /// a text was looked up in; with no culture given, the thread's current UI culture is used.
        /// </summary>
        public class NamesByCulture : ResourceManager
        {
            public override string GetString(string name) => GetString(name, null);
            public override string GetString(string name, CultureInfo culture) => (culture ?? CultureInfo.CurrentUICulture).Name + " " + name;
        }

        [Fact]
        public void LanguageSwitchSetsTheCultureAndRefreshesTranslatedViewModels()
        {
            // Choosing a language changes the thread's UI culture, so it is saved here and
            // restored in finally for other facts.
            CultureInfo saved = Thread.CurrentThread.CurrentUICulture;
            try
            {
                var selector = new Selector(new[] { new CultureInfo("en-US"), new CultureInfo("ru-RU") });
                var translated = new Translated();
                var raised = new List<string>();
                translated.PropertyChanged += (sender, e) => raised.Add(e.PropertyName);
                var grid = new DataGridViewModel(new RowViewModel[0], new[]
                {
                    new ColumnViewModel("Width"),
                    new ColumnViewModel("Depth") { Unit = "mm", DisplayName = "Depth (mm)" }
                }, new NamesByCulture());

                // After the switch the UI culture is ru-RU and existing translated view models
                // raise "Translator". Column names are looked up again through the grid's resource
                // manager, so Width becomes "ru-RU Width" and Depth, shown as "Depth (mm)",
                // becomes "ru-RU Depth (mm)".
                selector.SelectedLanguage = new CultureInfo("ru-RU");

                Assert.Equal("ru-RU", Thread.CurrentThread.CurrentUICulture.Name);
                Assert.Contains("Translator", raised);
                Assert.Equal("ru-RU Width", grid.Columns["Width"].DisplayName);
                Assert.Equal("ru-RU Depth (mm)", grid.Columns["Depth"].DisplayName);
                // A known key gives the Texts resource, and an unknown key comes back unchanged.
                Assert.Equal(Texts.Tab, translated.Translator["Tab"]);
                Assert.Equal("NoSuchText", translated.Translator["NoSuchText"]);
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = saved;
            }
        }

        [Fact]
        public void FileCellReportsAMissingFile()
        {
            // The GUID name makes sure the first path does not exist, while GetTempFileName
            // creates an empty file. Only that created file needs deleting afterwards.
            string missing = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
            string existing = Path.GetTempFileName();
            try
            {
                var cell = new ParameterFileSystemInfoViewModel(null, "Input", new FileInfo(missing), true);
                // The "FullName" indexer reports the missing path, and it gives null once the cell
                // points to a file that exists.
                Assert.Contains(missing, cell["FullName"]);

                cell.FullName = existing;
                Assert.Null(cell["FullName"]);
            }
            finally
            {
                File.Delete(existing);
            }
        }
    }
}
