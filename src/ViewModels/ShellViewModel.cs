using Caliburn.Micro;
using Sudoku.Core;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Sudoku.ViewModels {

    /// <summary>
    /// Holds the current game: its board, difficulty and clock, and saves and resumes it.
    /// </summary>
    internal class ShellViewModel : PropertyChangedBase, IHandle<NumberCellChangedEvent> {

        private readonly IEventAggregator _events;

        private SudokuCore _core;

        public SudokuCore Core {
            get { return _core; }
            private set { _core = value; NotifyOfPropertyChange(() => Core); }
        }

        public Difficulty Difficulty { get; private set; }

        public bool Finished { get { return Core.Finished; } }

        private int _time;

        /// <summary>
        /// Seconds played.
        /// </summary>
        public int Time {
            get { return _time; }
            private set { _time = value; NotifyOfPropertyChange(() => Time); }
        }

        public ShellViewModel(IEventAggregator events) {
            _events = events;
            _events.SubscribeOnPublishedThread(this);
            Resume();
        }

        public void NewGame(Difficulty difficulty) {
            var core = new SudokuCore(_events, difficulty);
            core.GenerateBoard();
            Start(core, difficulty, 0);
        }

        public Task HandleAsync(NumberCellChangedEvent message, CancellationToken cancellationToken) {
            bool wasFinished = Core.Finished;
            Core.OnNumberChanged(message);
            if (Core.Finished && !wasFinished) {
                SettingsManager.Clear();
                NotifyOfPropertyChange(() => Finished);
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Called once a second; the clock stands still once the puzzle is finished.
        /// </summary>
        public void Tick() {
            if (!Core.Finished) Time++;
        }

        /// <summary>
        /// Stores the board and which cells are editable one character a cell, row by row.
        /// </summary>
        public void Save() {
            var board = new StringBuilder();
            var enabled = new StringBuilder();
            foreach (var cell in Core.Numbers) {
                board.Append(cell.Number);
                enabled.Append(cell.Editable ? '1' : '0');
            }
            SettingsManager.SaveBoard(Time, board.ToString(), enabled.ToString(), Difficulty);
        }

        /// <summary>
        /// Restores the saved game, or starts an Easy one when nothing is saved.
        /// </summary>
        public void Resume() {
            int time;
            string board, enabled;
            Difficulty difficulty;
            SettingsManager.LoadBoard(out time, out board, out enabled, out difficulty);
            if (board.Length != 81) {
                NewGame(Difficulty.Easy);
                return;
            }

            var core = new SudokuCore(_events, difficulty);
            NumberCell.RaiseEvents = false;
            for (int i = 0; i < 81; i++) {
                var cell = core.Numbers[i / 9, i % 9];
                cell.Number = board[i] - '0';
                cell.Editable = enabled[i] == '1';
            }
            NumberCell.RaiseEvents = true;
            core.OnNumberChanged(new NumberCellChangedEvent());
            Start(core, difficulty, time);
        }

        private void Start(SudokuCore core, Difficulty difficulty, int time) {
            Difficulty = difficulty;
            Time = time;
            Core = core;
        }
    }
}
