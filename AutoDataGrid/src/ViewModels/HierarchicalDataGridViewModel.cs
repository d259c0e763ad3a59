/*
 * Extends the flat data grid view model so that rows can hold child rows taken from
 * collection-valued properties of their models. The names of these "items" properties are passed
 * to every HierarchicalRowViewModel, removed from the visible columns and remembered, so they
 * still count in ColumnNames. Adding, copying and deleting records keeps three things in step: the
 * flat row list, the ParentRow links and the parent model's own list. Serialize writes the base
 * data and then a gzip-compressed ".hierarchy" file holding one parent index per serialized row.
 * Deserialize reads that file after building the grid to restore the ParentRow links.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Resources;
using Interfaces;

namespace AutoDataGrid.ViewModels
{
	public class HierarchicalDataGridViewModel : DataGridViewModel
	{
		/// <summary>
		/// Names of the child-collection properties, gathered by SaveItems without duplicates and
		/// passed to every new row. Null until SaveItems first runs.
		/// </summary>
		protected List<string> _itemsColumns;
		/// <summary>
		/// Names that RemoveItemsColumns took out of Columns. ColumnNames appends them again, so
		/// new rows still read those properties.
		/// </summary>
		protected List<string> _removedColumns;

		/// <summary>
		/// Builds a new read-only wrapper on each read. It is empty when nothing was saved, so
		/// FirstOrDefault in AddRecord then yields null.
		/// </summary>
		protected ReadOnlyCollection<string> ItemsColumns
		{
			get { return new ReadOnlyCollection<string>(_itemsColumns ?? new List<string>()); }
		}

		#region Constructors
		public HierarchicalDataGridViewModel(ResourceManager manager = null) : base(manager) { }
		public HierarchicalDataGridViewModel(IEnumerable<HierarchicalRowViewModel> records,
		                                     ResourceManager manager = null, bool isRoot = true) : base(records, manager, isRoot) { }
		/// <summary>
		/// Constructors that take raw objects call SetItems after the base has built the rows, with
		/// set taken from defItems and save left true. The constructors that take prebuilt records
		/// skip that step.
		/// </summary>
		public HierarchicalDataGridViewModel(IEnumerable objects, ResourceManager manager = null,
		                                     IEnumerable<string> itemsColumns = null, bool defItems = false,
		                                     BindingFlags flags = BindingFlags.Instance | BindingFlags.Static |
		                                                          BindingFlags.Public | BindingFlags.GetField,
		                                     bool reference = true, bool isRoot = true) : base(objects, manager, flags, reference, isRoot)
		{
			SetItems(itemsColumns, defItems);
		}
		public HierarchicalDataGridViewModel(IEnumerable<HierarchicalRowViewModel> records, IEnumerable<ColumnViewModel> columns,
		                                     ResourceManager manager = null, bool isRoot = true) : base(records, columns, manager, isRoot) { }
		public HierarchicalDataGridViewModel(IEnumerable objects, Type type, ResourceManager manager = null,
		                                     IEnumerable<string> itemsColumns = null, bool defItems = false,
		                                     BindingFlags flags = BindingFlags.Instance | BindingFlags.Static |
		                                                          BindingFlags.Public | BindingFlags.GetField,
		                                     bool reference = true, bool isRoot = true) : base(objects, type, manager, flags, reference, isRoot)
		{
			SetItems(itemsColumns, defItems);
		}
		public HierarchicalDataGridViewModel(IEnumerable<HierarchicalRowViewModel> records, Type type, IEnumerable<ColumnViewModel> columns,
		                                     ResourceManager manager = null, bool isRoot = true) : base(records, type, columns, manager, isRoot) { }
		public HierarchicalDataGridViewModel(IEnumerable objects, Type type, IEnumerable<ColumnViewModel> columns,
		                                     ResourceManager manager = null, IEnumerable<string> itemsColumns = null,
		                                     bool defItems = false, BindingFlags flags = BindingFlags.Instance | BindingFlags.Static |
		                                                                                 BindingFlags.Public | BindingFlags.GetField,
		                                     bool reference = true, bool isRoot = true) : base(objects, type, columns, manager, flags, reference, isRoot)
		{
			SetItems(itemsColumns, defItems);
		}
		public HierarchicalDataGridViewModel(IEnumerable objects, IEnumerable<string> columns,
		                                     ColumnsMode mode = ColumnsMode.SetColumns,
		                                     ResourceManager manager = null,
		                                     IEnumerable<string> itemsColumns = null, bool defItems = false,
		                                     BindingFlags flags = BindingFlags.Instance | BindingFlags.Static |
		                                                          BindingFlags.Public | BindingFlags.GetField,
		                                     bool reference = true, bool isRoot = true) : base(objects, columns, mode, manager, flags, reference, isRoot)
		{
			SetItems(itemsColumns, defItems);
		}
		public HierarchicalDataGridViewModel(IEnumerable objects, Type type, IEnumerable<string> columns,
		                                     ColumnsMode mode = ColumnsMode.SetColumns,
		                                     ResourceManager manager = null,
		                                     IEnumerable<string> itemsColumns = null, bool defItems = false,
		                                     BindingFlags flags = BindingFlags.Instance | BindingFlags.Static |
		                                                          BindingFlags.Public | BindingFlags.GetField,
		                                     bool reference = true, bool isRoot = true) : base(objects, type, columns, mode, manager, flags, reference, isRoot)
		{
			SetItems(itemsColumns, defItems);
		}
		#endregion

		public IEnumerable<HierarchicalRowViewModel> MainItems
		{ get { return _items.OfType<HierarchicalRowViewModel>().Where(item => item.ParentRow == null); } }
		/// <summary>
		/// Wraps the single name in an array. set stays false, and save is passed through.
		/// </summary>
		public void SetItems(string itemsColumn, bool save = true)
		{
			SetItems(new[] { itemsColumn }, save: save);
		}
		/// <summary>
		/// CheckItemsNames gets the list by ref, so any list it substitutes is the one used by each
		/// row, by the column removal and by SaveItems. Rows build their children before the
		/// columns are removed from the grid.
		/// </summary>
		public void SetItems(IEnumerable<string> itemsColumns = null, bool set = false, bool save = true)
		{
			HierarchicalRowViewModel.CheckItemsNames(ref itemsColumns, set);

			foreach(var item in Items.OfType<HierarchicalRowViewModel>())
				item.SetItems(itemsColumns, set);

			RemoveItemsColumns(itemsColumns);

			if(save)
				SaveItems(itemsColumns);
		}

		/// <summary>
		/// Merges names into _itemsColumns, keeping first-seen order and skipping duplicates. For
		/// example, ["Children"] merged with ["Children","Parts"] gives ["Children","Parts"]. A
		/// null argument only makes sure the list exists.
		/// </summary>
		public void SaveItems(IEnumerable<string> itemsColumns)
		{
			if(_itemsColumns == null)
				_itemsColumns = new List<string>();

			if(itemsColumns != null)
				foreach(var itemsColumn in itemsColumns)
					if(!_itemsColumns.Contains(itemsColumn))
						_itemsColumns.Add(itemsColumn);
		}

		public void RemoveItemsColumn(string itemsColumn)
		{
			RemoveItemsColumns(new[] { itemsColumn });
		}
		/// <summary>
		/// Matches columns by exact Name. A name with no matching column is neither removed nor
		/// recorded in _removedColumns.
		/// </summary>
		public void RemoveItemsColumns(IEnumerable<string> itemsColumns = null)
		{
			HierarchicalRowViewModel.CheckItemsNames(ref itemsColumns, false);

			if(_removedColumns == null)
				_removedColumns = new List<string>();

			foreach(var itemsColumn in itemsColumns)
			{
				var col = Columns.FirstOrDefault(item => item.Name == itemsColumn);
				if(col != null)
				{
					Columns.Remove(col);
					_removedColumns.Add(itemsColumn);
				}
			}
		}

		/// <summary>
		/// Row creation goes through these overrides, so every top-level row is hierarchical, with
		/// no parent and no collection name. Each row receives the current _itemsColumns, which may
		/// still be null.
		/// </summary>
		public override RowViewModel NewRowViewModel(object obj, BindingFlags flags, bool orderFromBase = true)
		{
			var row = new HierarchicalRowViewModel(obj, null, null, this, flags, _itemsColumns, orderFromBase);
			return row;
		}
		public override RowViewModel NewRowViewModel(object obj, IEnumerable<string> columns, BindingFlags flags)
		{
			var row = new HierarchicalRowViewModel(obj, null, columns, null, this, flags, _itemsColumns);
			return row;
		}

		/// <summary>
		/// Overloads for child rows: the row is tied to parentRow and to the name of the parent's
		/// property that holds its model.
		/// </summary>
		public virtual HierarchicalRowViewModel NewRowViewModel(object obj, HierarchicalRowViewModel parentRow,
		                                                        string collection, BindingFlags flags, bool orderFromBase = true)
		{
			var row = new HierarchicalRowViewModel(obj, parentRow, collection, this, flags, _itemsColumns, orderFromBase);
			return row;
		}
		public virtual HierarchicalRowViewModel NewRowViewModel(object obj, HierarchicalRowViewModel parentRow,
		                                                        IEnumerable<string> columns, string collection,
		                                                        BindingFlags flags)
		{
			var row = new HierarchicalRowViewModel(obj, parentRow, columns, collection, this, flags, _itemsColumns);
			return row;
		}

		#region Serialization
		/// <summary>
		/// The base writes the data to fileName. The parent links then go to fileName plus
		/// ".hierarchy", opened with the same FileMode.
		/// </summary>
		public override void Serialize(string fileName, FileMode mode = FileMode.Create, bool serializeColumns = true)
		{
			base.Serialize(fileName, mode, serializeColumns);
			SerializeHierarchy(fileName, mode);
		}

		/// <summary>
		/// The hierarchy file is deleted right after writing when the stream overload reports that
		/// no row had a parent. A flat grid therefore leaves no hierarchy file, and
		/// DeserializeHierarchy skips a missing one.
		/// </summary>
		public void SerializeHierarchy(string fileName, FileMode mode = FileMode.Create)
		{
			bool delete = false;
			var file = fileName + ".hierarchy";
			using(var fileStream = new FileStream(file, mode))
			{
				delete = SerializeHierarchy(fileStream);
				fileStream.Close();
			}

			if(delete)
				File.Delete(file);
		}

		/// <summary>
		/// Writes one Int32 for each row with ToSerialize, in Items order. The value is -1 for a
		/// top-level or non-hierarchical row, otherwise the parent's position in that filtered
		/// list. For rows A, B (child of A), C (child of B) it writes -1, 0, 1; a parent that is
		/// not serialized also gives -1. Returns true unless some row has a parent. Any exception
		/// is swallowed, and the value reached so far is returned.
		/// </summary>
		public bool SerializeHierarchy(Stream stream)
		{
			bool delete = true;
			try
			{
				using(var gzip = new GZipStream(stream, CompressionLevel.Optimal))
				{
					using(var sw = new BinaryWriter(gzip))
					{
						// ToList fixes the filtered order, so IndexOf gives positions that match
						// the order in which rows are read back.
						var records = Items.Where(item => item.ToSerialize).ToList();
						foreach(var record in records)
						{
							var pIndex = -1;

							var hRow = record as HierarchicalRowViewModel;
							if(hRow != null && hRow.ParentRow != null)
							{
								pIndex = records.IndexOf(hRow.ParentRow);
								delete = false;
							}

							sw.Write(pIndex);
						}
					}
					gzip.Close();
				}
			}
			catch { }
			return delete;
		}

		/// <summary>
		/// Passes null items names and defItems false, so SetItems runs with no names. flags goes
		/// to the matching parameter by position.
		/// </summary>
		public static HierarchicalDataGridViewModel NewDataGridViewModel(IEnumerable objects, Type type, IEnumerable<ColumnViewModel> columns,
		                                                                 ResourceManager manager = null,
		                                                                 BindingFlags flags = BindingFlags.Instance | BindingFlags.Static |
		                                                                                      BindingFlags.Public | BindingFlags.GetField)
		{
			return new HierarchicalDataGridViewModel(objects, type, columns, manager, null, false, flags);
		}

		/// <summary>
		/// Returns null when DeserializeRecords yields null or no records. ProcessColumns may
		/// replace columns by ref from the file and mode before the grid is built. The grid is then
		/// named after the file, and the ParentRow links are restored last.
		/// </summary>
		public static HierarchicalDataGridViewModel Deserialize(string fileName, Type type = null,
		                                                        IEnumerable<ColumnViewModel> columns = null,
		                                                        ColumnsMode mode = ColumnsMode.SetColumns,
		                                                        ResourceManager manager = null,
		                                                        BindingFlags flags = BindingFlags.Instance | BindingFlags.Static |
		                                                                             BindingFlags.Public | BindingFlags.GetField)
		{
			var records = DeserializeRecords(fileName);

			if(records != null && records.GetEnumerator().MoveNext())
			{
				records.GetEnumerator().Reset();

				ProcessColumns(fileName, ref columns, mode);
				var grid = NewDataGridViewModel(records, type, columns, manager, flags);				
				grid.SetTableName(fileName);

				DeserializeHierarchy(fileName, grid);
				return grid;
			}
			return null;
		}

		public static void DeserializeHierarchy(string fileName, HierarchicalDataGridViewModel grid)
		{
			var file = fileName + ".hierarchy";
			if(File.Exists(file))
				using(var fileStream = new FileStream(file, FileMode.Open))
				{
					DeserializeHierarchy(fileStream, grid);
					fileStream.Close();
				}
		}
		/// <summary>
		/// The whole compressed stream is first copied into memory, so Position and Length can
		/// bound the read loop. The i-th Int32 applies to grid.Items[i], which assumes Items is in
		/// the order it was serialized. A negative value leaves that row without a parent.
		/// </summary>
		public static void DeserializeHierarchy(Stream stream, HierarchicalDataGridViewModel grid)
		{
			int i = 0;
			using(var ms = new MemoryStream())
			{
				using(var gzip = new GZipStream(stream, CompressionMode.Decompress))
				{
					gzip.CopyTo(ms);
					gzip.Close();
				}
				ms.Seek(0, SeekOrigin.Begin);
				var sr = new BinaryReader(ms);
				while(ms.Position < ms.Length)
				{
					var pIndex = sr.ReadInt32();
					if(pIndex >= 0 && grid.Items[i] is HierarchicalRowViewModel)
						(grid.Items[i] as HierarchicalRowViewModel).ParentRow = grid.Items[pIndex] as
							HierarchicalRowViewModel;
					i++;
				}
			}
		}
		#endregion

		/// <summary>
		/// Each hierarchical row sorts its own child items by the column, using the current _order,
		/// before the base sorts the grid's rows.
		/// </summary>
		public override void Sort(string columnName)
		{
			foreach(var item in Items.OfType<HierarchicalRowViewModel>())
				item.Sort(columnName, _order);

			base.Sort(columnName);
		}

		#region Rows Manage
		#region Records manage
		/// <summary>
		/// With a parent in ForceExpander mode, the row goes into the flat Items list after the
		/// parent's subtree. The search starts at the last direct child, or at the parent if there
		/// is none, and skips rows deeper than the new row. For [P(0), C1(1), G(2), Q(0)] and a new
		/// level-1 child: start at C1, pass over G, stop at Q, insert at 3. Without ForceExpander
		/// the row joins parentRow.Items. Top-level rows go through ProcessRecord instead.
		/// </summary>
		public virtual HierarchicalRowViewModel NewRecord(HierarchicalRowViewModel parentRow, object model, string collection,
		                                                  BindingFlags flags = BindingFlags.Instance | BindingFlags.Static |
		                                                                       BindingFlags.Public | BindingFlags.GetField)
		{
			var row = NewRowViewModel(model, parentRow, ColumnNames, collection, flags);
			if(parentRow != null)
			{
				if(parentRow.ForceExpander)
				{
					var last = Items.OfType<HierarchicalRowViewModel>().LastOrDefault(item => item.ParentRow == parentRow);
					int i = last != null ? Items.IndexOf(last) : Items.IndexOf(parentRow);

					int level = row.Level;
					while(++i < Items.Count)
					{
						var other = Items[i] as HierarchicalRowViewModel;
						if(other == null || other.Level <= level) break;
					}
					row.Visibility = parentRow.IsExpanded;
					InsertRow(i, row);
				}
				else parentRow.Items.Add(row);

				// The new model is also added to the parent model's property named by collection,
				// but only if it holds a growable, writable IList. LastOrDefault picks the last
				// property with that name when more than one is found.
				if(collection != null)
				{
					var type = parentRow.Type;
					if(type != null)
					{
						var collectionProperty = type.GetProperties().LastOrDefault(item => item.Name == collection);
						if(collectionProperty != null)
						{
							var list = collectionProperty.GetValue(parentRow.Model) as IList;
							if(list != null && !list.IsFixedSize && !list.IsReadOnly)
								list.Add(row.Model);
						}
					}
				}
				AfterRowAdd(row, flags);
			}
			else ProcessRecord(row, flags);
			return row;
		}
		/// <summary>
		/// First tries a new model from the type's parameterless constructor. If that or NewRecord
		/// throws, it copies the selected record instead, selecting the first row when none is
		/// selected. Returns null when there are no rows or the copy also throws.
		/// </summary>
		protected HierarchicalRowViewModel AddRecordInner(Type type, HierarchicalRowViewModel pRow, string collection,
		                                                  BindingFlags flags = BindingFlags.Instance | BindingFlags.Static |
		                                                                       BindingFlags.Public | BindingFlags.GetField)
		{
			try { return NewRecord(pRow, Activator.CreateInstance(type), collection, flags); }
			catch
			{
				try
				{
					if(_selectedRecord == null)
						SelectedRecord = Items.FirstOrDefault();
					if(_selectedRecord != null)
						return CopyRecord(flags) as HierarchicalRowViewModel;
					return null;
				}
				catch { return null; }
			}
		}
		/// <summary>
		/// For a hierarchical selection, only the first saved items name is checked. If the
		/// selected model has that property and it holds an empty IList, the new record becomes its
		/// first child. If the property is missing, not an IList, or not empty, a sibling is added
		/// under the same parent and collection. Any exception yields null, and with no
		/// hierarchical selection the base handles it.
		/// </summary>
		public override RowViewModel AddRecord(BindingFlags flags = BindingFlags.Instance | BindingFlags.Static |
		                                                            BindingFlags.Public | BindingFlags.GetField)
		{
			var hRow = SelectedRecord as HierarchicalRowViewModel;
			if(hRow != null)
			{
				try
				{
					var itemsName = ItemsColumns.FirstOrDefault();
					if(itemsName != null)
					{
						IList items = null;
						var firstItemProp = hRow.Type.GetProperties().LastOrDefault(item => item.Name == itemsName);
						if(firstItemProp == null || (items = firstItemProp.GetValue(hRow.Model) as IList) == null || items.Count != 0)
							return AddRecordInner(SelectedType, hRow.ParentRow, hRow.Collection, flags);
						// Element type of an array, or else the first generic argument, as for
						// List<T>; for a property declared without one, that of the list it holds.
						var type = firstItemProp.PropertyType.GetElementType() ?? firstItemProp.PropertyType.GenericTypeArguments.FirstOrDefault() ??
						           items.GetType().GetElementType() ?? items.GetType().GenericTypeArguments[0];
						// The new child is selected before SetItems reruns over all rows with the
						// saved names and MakeRecordsCollectionFlat is called.
						var tRow = AddRecordInner(type, hRow, itemsName, flags);
						SelectedRecord = tRow;
						SetItems(_itemsColumns);
						MakeRecordsCollectionFlat();
						return tRow;
					}
					return AddRecordInner(SelectedType, hRow.ParentRow, hRow.Collection, flags);
				}
				catch { return null; }
			}
			return base.AddRecord(flags);
		}

		/// <summary>
		/// The copy goes under pRow in the same collection as the source, so it becomes a sibling
		/// of the source when pRow is the source's parent.
		/// </summary>
		protected HierarchicalRowViewModel CopyRecordInner(HierarchicalRowViewModel hRow, HierarchicalRowViewModel pRow,
		                                                   BindingFlags flags = BindingFlags.Instance | BindingFlags.Static |
		                                                                        BindingFlags.Public | BindingFlags.GetField)
		{
			var record = NewRecord(pRow, ParameterViewModel.CopyModel(hRow.Model, flags, true), hRow.Collection, flags);
			return record;
		}
		/// <summary>
		/// SetItems and MakeRecordsCollectionFlat rerun only when the copied row has ForceExpander
		/// set.
		/// </summary>
		public override RowViewModel CopyRecord(BindingFlags flags = BindingFlags.Instance | BindingFlags.Static |
		                                                             BindingFlags.Public | BindingFlags.GetField)
		{
			var hRow = _selectedRecord as HierarchicalRowViewModel;
			if(hRow != null)
			{
				var result = CopyRecordInner(hRow, hRow.ParentRow, flags);

				if(hRow.ForceExpander)
				{
					SetItems(_itemsColumns);
					MakeRecordsCollectionFlat();
				}
				return result;
			}
			return base.CopyRecord(flags);
		}
		/// <summary>
		/// The base lookup runs first. Then each hierarchical row searches its own children in
		/// turn; the first match wins, and null means no row holds the model.
		/// </summary>
		public override RowViewModel GetRow(object model)
		{
			var row = base.GetRow(model);
			if(row != null)
				return row;
			foreach(var item in _items.OfType<HierarchicalRowViewModel>())
			{
				row = item.GetRow(model);
				if(row != null)
					return row;
			}
			return null;
		}
		/// <summary>
		/// Deletes depth first. Children found in the flat list by ParentRow, then those in
		/// hRow.Items, are each removed by pointing _selectedRecord at them and recursing. ToArray
		/// takes snapshots, so these removals don't disturb the loops. _selectedRecord is set back
		/// to hRow before the base removes it.
		/// </summary>
		public override void DeleteRecordInner()
		{
			var hRow = _selectedRecord as HierarchicalRowViewModel;
			if(hRow != null)
			{
				foreach(var child in Items.OfType<HierarchicalRowViewModel>().Where(item => item.ParentRow == hRow).ToArray())
				{
					_selectedRecord = child;
					DeleteRecordInner();
				}
				foreach(var child in hRow.Items.ToArray())
				{
					_selectedRecord = child;
					DeleteRecordInner();
				}

				_selectedRecord = hRow;
				var parent = hRow.ParentRow;
				if(parent != null)
				{
					// HasItems is raised before and after the removal, so a parent's binding sees
					// the change. The model is also taken out of the parent model's list when that
					// list is writable and growable.
					parent.OnPropertyChanged("HasItems");
					if(hRow.Collection != null)
					{
						var type = parent.Type;
						if(type != null)
						{
							var collectionProperty = type.GetProperties().LastOrDefault(item => item.Name == hRow.Collection);
							if(collectionProperty != null)
							{
								var list = collectionProperty.GetValue(parent.Model) as IList;
								if(list != null && !list.IsFixedSize && !list.IsReadOnly)
									list.Remove(hRow.Model);
							}
						}
					}
				}
				base.DeleteRecordInner();
				if(parent != null)
					parent.OnPropertyChanged("HasItems");
			}
			else base.DeleteRecordInner();
		}

		/// <summary>
		/// Also requires the next flat row to be at the selection's Level, so moves stay among rows
		/// of one level. When both rows are non-hierarchical, both sides are null and compare
		/// equal.
		/// </summary>
		public override bool CanMoveDownRecord
		{
			get
			{
				return base.CanMoveDownRecord &&
					(Items[Items.IndexOf(SelectedRecord) + 1] as HierarchicalRowViewModel)?.Level ==
					(SelectedRecord as HierarchicalRowViewModel)?.Level;
			}
		}

		/// <summary>
		/// Mirrors CanMoveDownRecord for the previous flat row.
		/// </summary>
		public override bool CanMoveUpRecord
		{
			get
			{
				return base.CanMoveUpRecord &&
					(Items[Items.IndexOf(SelectedRecord) - 1] as HierarchicalRowViewModel)?.Level ==
					(SelectedRecord as HierarchicalRowViewModel)?.Level;
			}
		}
		#endregion

		/// <summary>
		/// With explicit row indices, only those flat rows are notified and children are not. With
		/// rows null, every row is notified, and each hierarchical row also forwards the notice to
		/// its items.
		/// </summary>
		public override void SendPropertyChanged(string name, IEnumerable<int> rows = null, bool updateRow = true,
		                                         BindingFlags flags = BindingFlags.Instance | BindingFlags.Static |
		                                                              BindingFlags.Public | BindingFlags.GetField)
		{
			if(rows != null)
			{
				foreach(var row in rows)
					Items[row].SendPropertyChanged(name, updateRow, flags);
				return;
			}
			foreach(var row in Items)
			{
				row.SendPropertyChanged(name, updateRow, flags);
				if(row is HierarchicalRowViewModel)
					(row as HierarchicalRowViewModel).SendItemsPropertyChanged(name, updateRow, flags);
			}
		}

		/// <summary>
		/// Same two paths as the single-name overload, for a list of names.
		/// </summary>
		public override void SendPropertyChanged(IEnumerable<string> names = null, IEnumerable<int> rows = null,
		                                         bool updateRow = true,
		                                         BindingFlags flags = BindingFlags.Instance | BindingFlags.Static |
		                                                              BindingFlags.Public | BindingFlags.GetField)
		{
			if(rows != null)
			{
				foreach(var row in rows)
					Items[row].SendPropertyChanged(names, updateRow, flags);
				return;
			}
			foreach(var row in Items)
			{
				row.SendPropertyChanged(names, updateRow, flags);
				if(row is HierarchicalRowViewModel)
					(row as HierarchicalRowViewModel).SendItemsPropertyChanged(names, updateRow, flags);
			}
		}

		/// <summary>
		/// Returns the base names plus the item columns removed from display. NewRecord passes this
		/// list, so new rows still include the collection properties. A null base list counts as
		/// empty.
		/// </summary>
		protected override IEnumerable<string> ColumnNames
		{
			get
			{
				var names = new List<string>(base.ColumnNames ?? new string[0]);
				if(_removedColumns != null)
					names.AddRange(_removedColumns);
				return names;
			}
		}
		#endregion
	}
}
