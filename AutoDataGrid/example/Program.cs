/*
 * Builds a hierarchical grid from two example models, edits one integer cell, and prints the model
 * and a second cell to show where the edit went. It then saves the table to a file and loads it
 * back into a new grid. Main runs all of this through Run, so a failed row type initialisation
 * caused by a missing assembly ends with exit code 1 and a message instead of an unhandled
 * exception.
 */
using System;
using System.IO;
using AutoDataGrid.ExampleData;
using AutoDataGrid.ViewModels;

namespace AutoDataGrid.Example
{
    /// <summary>
    /// Builds a grid from two ExampleData objects, edits a cell, saves the table and loads it again.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            try
            {
                // Every step runs inside this call, so the filter below also covers the first row
                // being built and the first cell being read.
                Run(args);
                return 0;
            }
            catch (TypeInitializationException e) when (e.InnerException is System.IO.FileNotFoundException)
            {
                // Rows register their cell types, WPF's ImageSource among them, when first used.
                Console.Error.WriteLine("Rows need WPF, which this runtime lacks: " + e.InnerException.Message);
                return 1;
            }
        }

        private static void Run(string[] args)
        {
            var models = new[] { new ExampleData.ExampleData(ExampleData.ExampleData._maxDepth - 1), new ExampleData.ExampleData(ExampleData.ExampleData._maxDepth - 1) };
            var grid = new HierarchicalDataGridViewModel(models);
            Console.WriteLine($"Grid built: {grid.Items.Count} rows, {grid.Columns.Count} columns");

            // The cast assumes that the first row's "Int" cell is a ParameterIntViewModel, and
            // Items[0] assumes the grid has at least one row; otherwise this line throws.
            var cell = (ParameterIntViewModel)grid.Items[0]["Int"];
            cell.Value = -7;
            // The model and the "Uint" cell are read after the write, so the output shows what
            // setting the cell changed beyond the cell itself.
            Console.WriteLine($"Cell Int of row 1 set to -7: model Int = {models[0].Int}, cell Uint = {grid.Items[0]["Uint"].ValueBoxed}");

            // A first argument replaces the output path; without one, the file goes to the temp
            // folder with the grid's default extension.
            string file = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "example." + DataGridViewModel.DefaultFileExtension);
            grid.Serialize(file);
            Console.WriteLine($"Table saved to {file}");

            // The loaded grid is built only from the file and shares nothing with models or grid.
            var loaded = HierarchicalDataGridViewModel.Deserialize(file);
            Console.WriteLine($"Table loaded: {loaded.Items.Count} rows, {loaded.Columns.Count} columns, Int of row 1 = {loaded.Items[0]["Int"].ValueBoxed}");
        }
    }
}
