/*
 * Stores a color as an ARGB int in an integer parameter that allows the full int range, and offers
 * a command that replaces that color. Init builds the command from an optional change function and
 * an optional can-execute check. With no change function, a standard color dialog picks the new
 * color, starting from the current one. ColorValue converts between Value and
 * System.Drawing.Color, so both paths go through the same Value setter and its change checks.
 */
using AutoDataGrid.Converters;
using AutoDataGrid.Models.Tuple;
using System.Drawing;
using System.Windows.Forms;
using System;

namespace AutoDataGrid.ViewModels
{
    public class ParameterColorViewModel : ParameterIntViewModel
    {
        protected CommandHelper _changeColorCommand;
        private Func<int, int> _changeColorFunc;
        private Func<object, bool> _canChangeColorFunc;

        public CommandHelper ChangeColorCommand
        {
            get
            {
                return _changeColorCommand;
            }
            set
            {
                if (value != _changeColorCommand)
                {
                    _changeColorCommand = value;
                    OnPropertyChanged("ChangeColorCommand");
                }
            }
        }

        public ParameterColorViewModel()
        {
            // With no arguments, Init builds the dialog-based command that can always run.
            Init();
        }
        public ParameterColorViewModel(ParameterColorViewModel source) :
            base(source)
        {
            // The copy gets its own command built from the source's handlers, so it updates this copy.
            Init(source._changeColorFunc, source._canChangeColorFunc);
        }
        public ParameterColorViewModel(RowViewModel parent, string name, int value = 0,
            Func<int, int> changeColor = null, Func<object, bool> canChangeColor = null, bool enabled = true) : base(parent, name, value, int.MinValue, int.MaxValue, enabled)
        {
            Init(changeColor, canChangeColor);
        }

        public void Init(Func<int, int> changeColor = null, Func<object, bool> canChangeColor = null)
        {
            _changeColorFunc = changeColor;
            _canChangeColorFunc = canChangeColor;
            if (changeColor != null)
            {
                // The lambda reads Value when the command runs, not when Init runs, so the handler
                // always gets the current color and its result is stored through the Value setter.
                _changeColorCommand = new CommandHelper((obj) => Value = changeColor(Value), canChangeColor ?? DefaultCanChangeColor);
            }
            else
            {
                // Without a change function, a supplied can-execute check is ignored as well, and
                // the command can always run.
                _changeColorCommand = new CommandHelper((obj) => Value = DefaultChangeColor(Value), DefaultCanChangeColor);
            }
        }

        public Color ColorValue
        {
            get
            {
                return Color.FromArgb(Value);
            }
            set
            {
                Value = value.ToArgb();
            }
        }

        public int DefaultChangeColor(int color)
        {
            ColorDialog dialog = new ColorDialog() { Color = Color.FromArgb(color) };
            // On cancel the input color is returned as it was, so the Value setter sees no change
            // and raises no events.
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                color = dialog.Color.ToArgb();
            }
            return color;
        }

        public bool DefaultCanChangeColor(object par)
        {
            return true;
        }
    }
}
