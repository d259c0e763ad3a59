/*
 * Base for cells that have a button. It holds the command the button runs, the button's text and
 * description, and a removable flag. The getters for text and description fill in defaults each
 * time they are read: DefaultButtonName does nothing here, and DefaultButtonDescription falls back
 * to the button text. Subclasses supply their own defaults and extra notifications by overriding
 * these hooks and OnButtonNameChanged.
 */
namespace AutoDataGrid.ViewModels
{
    /// <summary>
    /// A cell with a button (ChangeContentCommand) that changes its content, e.g. a file browser
    /// or a collection editor.
    /// </summary>
    public abstract class ParameterWithCommandViewModelTemplate<T> : ParameterViewModelTemplate<T>, Interfaces.IChangeCommand
    {
        protected CommandHelper _changeContentCommand;
        protected string _buttonName;
        protected string _buttonDescription;
        protected bool _isRemovable;

        public ParameterWithCommandViewModelTemplate()
            : base()
        { }

        public ParameterWithCommandViewModelTemplate(ParameterWithCommandViewModelTemplate<T> source)
            : base(source)
        {
            // The copy uses the same command instance as the source, not a new one.
            _changeContentCommand = source._changeContentCommand;
            _buttonName = source._buttonName;
            _buttonDescription = source._buttonDescription;
            _isRemovable = source._isRemovable;
        }

        /// <summary>
        /// The argument order is value before parent; it reaches the matching base constructor, and
        /// the removable flag is set the same way as in the public overload.
        /// </summary>
        protected ParameterWithCommandViewModelTemplate(T value, RowViewModel parent, string name, bool enabled = true, bool isRemovable = false)
            : base(value, parent, name, enabled)
        {
            _isRemovable = isRemovable;
        }

        public ParameterWithCommandViewModelTemplate(RowViewModel parent, string name, T value, bool enabled = true, bool isRemovable = false)
            : base(parent, name, value, enabled)
        {
            _isRemovable = isRemovable;
        }

        public CommandHelper ChangeContentCommand
        {
            get { return _changeContentCommand; }
            // Setting the command raises no change, so a view bound earlier does not see the new
            // command.
            set { _changeContentCommand = value; }
        }

        public string ButtonName
        {
            get
            {
                // The default hook runs on every read, so an override can fill _buttonName while
                // it is still null.
                DefaultButtonName();
                return _buttonName;
            }
            set
            {
                if (_buttonName != value)
                {
                    _buttonName = value;
                    // Goes through the virtual hook so that subclasses can raise more
                    // notifications than ButtonName.
                    OnButtonNameChanged();
                }
            }
        }

        public string ButtonDescription
        {
            get
            {
                DefaultButtonDescription();
                return _buttonDescription;
            }
            set
            {
                if (_buttonDescription != value)
                {
                    _buttonDescription = value;
                    OnPropertyChanged("ButtonDescription");
                }
            }
        }

        protected virtual void DefaultButtonName()
        { }

        protected virtual void DefaultButtonDescription()
        {
            // Only null is replaced; an empty description stays empty.
            if (_buttonDescription == null)
            {
                // The description is read through ButtonName, so DefaultButtonName runs first. It
                // copies the text once, so later changes to the name do not update the
                // description.
                _buttonDescription = ButtonName;
            }
        }

        protected virtual void OnButtonNameChanged()
        {
            OnPropertyChanged("ButtonName");
        }
    }
}
