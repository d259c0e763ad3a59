/*
 * Keeps a list of recently used files as options, with pinned entries held at the front and the
 * list trimmed to a capacity. It stores that list in the current user's registry or in an XML
 * file. Adding a file either moves an existing entry or inserts a new one at the head of its
 * pinned or unpinned group, then drops the oldest unpinned entries beyond capacity. Loading
 * rebuilds the options, links each to this manager and its parent view model, and recounts pinned
 * entries, since parent, images and pin count are not stored. GetFileManagement and
 * SaveFileManagement try the registry first and fall back to the file.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using System.Windows.Media;
using Microsoft.Win32;
using System.Linq;
using System.Collections;

namespace AutoDataGrid.ViewModels
{
    [XmlRootAttribute(ElementName = "Files", Namespace = "AutoDataGrid.ViewModels")]
    [XmlTypeAttribute(TypeName = "Files", Namespace = "AutoDataGrid.ViewModels")]
    [XmlInclude(typeof(OptionImageViewModel))]
    [XmlInclude(typeof(OptionViewModel))]
    [XmlInclude(typeof(OptionFileViewModel))]
    public class ManagementFileViewModel : ManagementViewModel
    {
        // fields
        private SelectableViewModel _parent;
        /// <summary>
        /// Number of pinned options; they sit at indices 0 to _pinnedCount - 1, so this is also the
        /// insert index for unpinned entries.
        /// </summary>
        protected int _pinnedCount;
        /// <summary>
        /// Upper bound on list length enforced by ReduceList; pinned entries are never trimmed even
        /// if they outnumber it.
        /// </summary>
        protected int _capacity;

        /// <summary>
        /// Shared button width that the MinButtonWidth setter pushes to every option.
        /// </summary>
        protected double _minButtonWidth = 60.0;

        // ctors
        internal ManagementFileViewModel() : base()
        {
            _parent = null;
            _pinnedCount = 0;
            _capacity = 10;
        }
        public ManagementFileViewModel(SelectableViewModel parent, string name = null, int capacity = 10) : base(name)
        {
            _parent = parent;
            _pinnedCount = 0;
            _capacity = capacity;
        }

        // props
        [XmlIgnore()]
        public SelectableViewModel Parent
        {
            get => _parent;
            set
            {
                if (_parent != value)
                {
                    _parent = value;
                    OnPropertyChanged(nameof(Parent));
                }
            }
        }
        [XmlIgnore()]
        public double MinButtonWidth
        {
            get => _minButtonWidth;
            set
            {
                if (_minButtonWidth != value)
                {
                    _minButtonWidth = value;
                    OnPropertyChanged(nameof(MinButtonWidth));
                    // Each option's MinButtonWidth reads this value back, so each one is told to
                    // refresh its binding.
                    foreach (OptionViewModel item in _options)
                    {
                        item.OnPropertyChanged(nameof(MinButtonWidth));
                    }
                }
            }
        }
        /// <summary>
        /// Deferred filter, so it reflects the list at the time it is enumerated.
        /// </summary>
        [XmlIgnore()]
        public IEnumerable<OptionFileViewModel> Files => _options.OfType<OptionFileViewModel>();

        /// <summary>
        /// Not serialized; the loaders recompute it from each option's IsPinned flag.
        /// </summary>
        [XmlIgnore()]
        public int PinnedCount
        {
            get => _pinnedCount;
            set
            {
                if (_pinnedCount != value)
                {
                    _pinnedCount = value;
                    OnPropertyChanged(nameof(PinnedCount));
                }
            }
        }
        /// <summary>
        /// Stored as an XML attribute; setting it does not trim the list, which ReduceList does
        /// only when a new file is added.
        /// </summary>
        [XmlAttribute("Capacity")]
        public int Capacity
        {
            get => _capacity;
            set
            {
                if (_capacity != value)
                {
                    _capacity = value;
                    OnPropertyChanged(nameof(Capacity));
                }
            }
        }

        // inner functions
        public void AddFile(string name, FileInfo file, bool isPinned, ImageSource image = null, bool enabled = true, bool visible = true, bool showName = true)
        {
            AddFileStandalone(name, file, isPinned, image, enabled, visible, showName);
        }
        public void AddFileStandalone(string name, FileInfo file, bool isPinned, ImageSource image = null, bool enabled = true, bool visible = true, bool showName = true)
        {
            // A file already listed is matched by full path. Its entry is only moved, to index 0
            // if pinned or to the head of the unpinned group, and the name, pin flag and image
            // passed in are not applied.
            OptionFileViewModel searchFile = Files.FirstOrDefault(item => item.FilePath == file.FullName);
            if (searchFile != null)
            {
                _options.Move(_options.IndexOf(searchFile), searchFile.IsPinned ? 0 : _pinnedCount);
            }
            else
            {
                if (name == null)
                {
                    // The default name is the file name without its extension, e.g.
                    // "C:\data\report.csv" gives "report".
                    name = Path.GetFileNameWithoutExtension(file.FullName);
                }
                // New entries go to the front of their group, so each group runs newest first.
                // Example: with 2 pinned entries, an unpinned file lands at index 2 and a pinned
                // one at 0.
                _options.Insert(isPinned ? 0 : _pinnedCount, new OptionFileViewModel(this, name, file, isPinned, image, _parent, showName) { Enabled = enabled, Visibility = visible });
                if (isPinned)
                {
                    // Keeps the count equal to the pinned block length so the next unpinned insert
                    // still lands just past it.
                    _pinnedCount++;
                }
                // Trimming is needed only here, since a move never changes the count.
                ReduceList();
            }
        }

        public void AddFile(string name, string path, bool isPinned, ImageSource image = null, bool enabled = true, bool visible = true, bool showName = true)
        {
            AddFile(name, new FileInfo(path), isPinned, image, enabled, visible, showName);
        }
        public void AddFileStandalone(string name, string path, bool isPinned, ImageSource image = null, bool enabled = true, bool visible = true, bool showName = true)
        {
            AddFileStandalone(name, new FileInfo(path), isPinned, image, enabled, visible, showName);
        }

        protected void ReduceList()
        {
            // Walks back from the end, removing the oldest unpinned entries until the list is no
            // longer than the larger of pin count and capacity. Example: capacity 10, 2 pinned and
            // 11 entries removes index 10 only; with 12 pinned, no pinned entry is removed.
            for (int i = _options.Count - 1; i >= Math.Max(_pinnedCount, _capacity); i--)
            {
                _options.RemoveAt(i);
            }
        }

        // serialization / deserialization
        public static XmlSerializer Serializer => XmlSerializer.FromTypes(new Type[] { typeof(ManagementFileViewModel) })[0];

        public bool Serialize(string filename)
        {
            // FileMode.Create overwrites any existing file.
            using (FileStream fileStream = new FileStream(filename, FileMode.Create))
            {
                return Serialize(fileStream);
            }
        }
        public static ManagementFileViewModel Deserialize(string fileName, SelectableViewModel parent, ImageSource image = null)
        {
            // A missing file yields null instead of an exception, letting GetFileManagement fall
            // back to a new manager.
            if (File.Exists(fileName))
            {
                using (FileStream fileStream = new FileStream(fileName, FileMode.Open))
                {
                    return Deserialize(fileStream, parent, image);
                }
            }
            else
            {
                return null;
            }
        }
        public bool Serialize(Stream stream)
        {
            bool result = true;
            try
            {
                Serializer.Serialize(stream, this);
            }
            catch
            {
                // Any serializer error is reported as false instead of being thrown.
                result = false;
            }
            return result;
        }
        public static ManagementFileViewModel Deserialize(Stream stream, SelectableViewModel parent, ImageSource image = null)
        {
            ManagementFileViewModel result = null;
            try
            {
                // The as cast yields null when the root is another type; any exception also ends
                // in null.
                result = Serializer.Deserialize(stream) as ManagementFileViewModel;
                if (result != null)
                {
                    // Options come back without links to their manager or view model, and Image is
                    // not serialized, so each option is relinked here.
                    foreach (OptionViewModel item in result.Options)
                    {
                        item.ManagementSetter = result;
                        item.ViewModelSetter = parent;
                        (item as OptionFileViewModel).Image = image;
                    }
                    // The stored IsPinned flags rebuild the count, which restores the index used
                    // for inserting unpinned files.
                    result.PinnedCount = result.Options.Count(item => (item is OptionFileViewModel) && (item as OptionFileViewModel).IsPinned);
                    result.Parent = parent;
                }
            }
            catch
            {
                result = null;
            }
            return result;
        }

        public bool SaveToRegistry(string keyName)
        {
            int i = 0;
            // CreateSubKey opens the key under the current user, or creates it if absent.
            RegistryKey rk = Registry.CurrentUser.CreateSubKey(keyName);
            if (rk != null)
            {
                foreach (OptionFileViewModel item in Files)
                {
                    // Each entry becomes a multi-string value named by its list index, holding
                    // name, full path and the pin flag as "True" or "False"; the third entry, for
                    // example, is value "2".
                    rk.SetValue(i.ToString(), new string[] { item.Name, item.FilePath, item.IsPinned.ToString() }, RegistryValueKind.MultiString);
                    i++;
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        public static ManagementFileViewModel LoadFromRegistry(string keyName, SelectableViewModel parent, ImageSource image = null)
        {
            RegistryKey rk = Registry.CurrentUser.OpenSubKey(keyName);
            if (rk != null)
            {
                ManagementFileViewModel result = new ManagementFileViewModel();

                // Names are visited in reverse and each AddFile inserts at the front of its group,
                // so when names come back in save order the list ends in saved order. Example: P1,
                // P2, U1, U2 are re-added as U2, U1, P2, P1 and end as P1, P2, U1, U2.
                foreach (string keyId in rk.GetValueNames().Reverse())
                {
                    string[] value = rk.GetValue(keyId) as string[];
                    // bool.Parse reads the "True" or "False" text written by SaveToRegistry. The
                    // manager has no parent while entries are added, so the links are reset below.
                    result.AddFile(value[0], value[1], bool.Parse(value[2]), image);
                }

                foreach (OptionViewModel item in result.Options)
                {
                    item.ManagementSetter = result;
                    item.ViewModelSetter = parent;
                }
                // Recounted from the flags, matching the count AddFile built up.
                result.PinnedCount = result.Options.Count(item => (item is OptionFileViewModel) && (item as OptionFileViewModel).IsPinned);
                result.Parent = parent;

                return result;
            }
            else
            {
                return null;
            }
        }

        public static ManagementFileViewModel GetFileManagement(string registryKey, string filePath, SelectableViewModel parent, ImageSource image = null)
        {
            // The XML file is read only when the registry key does not exist; a new empty manager
            // with capacity 10 is the last resort.
            ManagementFileViewModel fileManagement = LoadFromRegistry(registryKey, parent, image);
            if (fileManagement is null)
            {
                fileManagement = Deserialize(filePath, parent, image) ?? new ManagementFileViewModel(parent);
            }
            return fileManagement;
        }
        public void SaveFileManagement(string registryKey, string filePath)
        {
            // The XML file is written only when the registry key could not be opened or created;
            // its result is discarded.
            bool regResult = SaveToRegistry(registryKey);
            if (!regResult)
            {
                Serialize(filePath);
            }
        }
    }
}
