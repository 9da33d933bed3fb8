/*
 * Holds one Sudoku cell's value, editability and validity as bindable properties. Each change to
 * Number raises a property notification and, unless the static RaiseEvents flag is off, publishes
 * a NumberCellChangedEvent through the injected event aggregator about 100 ms later. NumberText
 * maps typed text onto Number.
 */
using Caliburn.Micro;

using System.Threading.Tasks;

namespace Sudoku.Core {

    internal class NumberCell : PropertyChangedBase {

        /// <summary>
        /// Shared by every cell: when false, setting Number still notifies bindings but publishes
        /// no changed event.
        /// </summary>
        public static bool RaiseEvents = true;

        #region Number

        private int _number;

        public int Number {
            get { return _number; }
            set {
                _number = value; NotifyOfPropertyChange(() => Number);

                if (RaiseEvents) {
                    // The publish runs in a continuation after the delay, so the setter returns
                    // before the event goes out on the UI thread.
                    Task.Delay(100).ContinueWith(t => {
                        _events.PublishOnUIThreadAsync(new NumberCellChangedEvent());
                    });
                }
            }
        }

        public string NumberText {
            get {
                // Zero stands for an empty cell and is shown as empty text.
                return _number == 0 ? "" : _number.ToString();
            }
            set {
                if (value == "") {
                    Number = 0;
                } else {
                    int number;
                    // Any text that is not an integer from 1 to 9, such as "12" or "a", clears the
                    // cell to 0 rather than keeping the old value.
                    if (int.TryParse(value, out number) && number >= 1 && number <= 9) {
                        Number = number;
                    }
                    else {
                        Number = 0;
                    }
                }
            }
        }

        #endregion Number

        #region Editable

        private bool _editable = true;

        public bool Editable {
            get { return _editable; }
            set { _editable = value; NotifyOfPropertyChange(() => Editable); }
        }

        #endregion Editable

        #region Valid

        private bool _valid = true;

        public bool Valid {
            get { return _valid; }
            set { _valid = value; NotifyOfPropertyChange(() => Valid); }
        }

        #endregion Valid



        IEventAggregator _events;
        public NumberCell(IEventAggregator events) : base() {
            _events = events;
        }
    }
}
