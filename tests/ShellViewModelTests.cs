/*
 * Drives ShellViewModel with typed digits that reach HandleAsync through the aggregator. For that
 * reason the tests don't check the result right after typing but poll for it with SpinUntil, up to
 * Bound. Most tests start from a saved Medium game whose single blank cell puts a clash or a
 * finish one keystroke away.
 */
using Caliburn.Micro;
using Sudoku.Core;
using Sudoku.ViewModels;
using System;
using System.Linq;
using System.Threading;
using Xunit;

namespace Sudoku.Tests {

    /// <summary>
    /// Each test joins a ShellViewModel to a real EventAggregator, as Program does.
    /// </summary>
    public class ShellViewModelTests {

        /// <summary>
        /// SpinUntil returns false once this runs out, so a handler that never runs fails the test
        /// instead of hanging it.
        /// </summary>
        private static readonly TimeSpan Bound = TimeSpan.FromSeconds(10);

        /// <summary>
        /// xUnit builds a new instance for each test, so every test begins with no saved game.
        /// </summary>
        public ShellViewModelTests() {
            SettingsManager.Clear();
        }

        /// <summary>
        /// Saves a solved board but for its top left cell, the only editable one.
        /// </summary>
        private static int[,] SaveSolutionWithOneBlank() {
            var solution = SudokuSolutions.GetRandomSolution();
            // Cast reads the grid row by row, so the first character is cell (0, 0), which is
            // swapped here for a 0.
            var board = string.Concat(solution.Cast<int>()).Remove(0, 1).Insert(0, "0");
            SettingsManager.SaveBoard(5, board, "1" + new string('0', 80), Difficulty.Medium);
            return solution;
        }

        [Fact]
        public void StartWithNothingSavedBeginsAnEasyGame() {
            var viewModel = new ShellViewModel(new EventAggregator());
            Assert.Equal(Difficulty.Easy, viewModel.Difficulty);
            Assert.Equal(32, viewModel.Core.Numbers.Cast<NumberCell>().Count(cell => cell.Number == 0));
        }

        [Fact]
        public void NewGameStartsABoardOfThatDifficultyWithTheClockAtZero() {
            var viewModel = new ShellViewModel(new EventAggregator());
            // The clock reads 1 before NewGame sets it back to 0.
            viewModel.Tick();
            viewModel.NewGame(Difficulty.Hard);
            Assert.Equal(Difficulty.Hard, viewModel.Difficulty);
            Assert.Equal(0, viewModel.Time);
            Assert.Equal(48, viewModel.Core.Numbers.Cast<NumberCell>().Count(cell => cell.Number == 0));
        }

        [Fact]
        public void TypedClashIsMarkedThroughTheEventAndClearedWhenMended() {
            var solution = SaveSolutionWithOneBlank();
            var viewModel = new ShellViewModel(new EventAggregator());
            var typed = viewModel.Core.Numbers[0, 0];
            var clue = viewModel.Core.Numbers[0, 1];

            // This is the digit of the clue beside it in the same row, so both cells clash.
            typed.NumberText = solution[0, 1].ToString();
            Assert.True(SpinWait.SpinUntil(() => !typed.Valid && !clue.Valid, Bound));

            typed.NumberText = "";
            Assert.True(SpinWait.SpinUntil(() => typed.Valid && clue.Valid, Bound));
        }

        [Fact]
        public void FinishingAResumedGameClearsTheSavedGameAndStopsTheClock() {
            var solution = SaveSolutionWithOneBlank();
            var viewModel = new ShellViewModel(new EventAggregator());
            Assert.False(viewModel.Finished);

            // Finished is notified once the saved game is cleared.
            bool notified = false;
            // The |= keeps the flag true once seen, whatever is notified after it.
            viewModel.PropertyChanged += (s, e) => notified |= e.PropertyName == "Finished";
            viewModel.Core.Numbers[0, 0].NumberText = solution[0, 0].ToString();
            Assert.True(SpinWait.SpinUntil(() => notified, Bound));
            int time;
            string board, enabled;
            Difficulty difficulty;
            SettingsManager.LoadBoard(out time, out board, out enabled, out difficulty);
            Assert.Equal("", board);
            // The puzzle is finished, so Tick leaves the resumed 5 seconds as they were.
            viewModel.Tick();
            Assert.Equal(5, viewModel.Time);
        }

        [Fact]
        public void SaveThenResumeGivesBackTheBoardCluesTimeAndDifficulty() {
            var solution = SaveSolutionWithOneBlank();
            var saved = new ShellViewModel(new EventAggregator());
            // The clashing digit goes into cell (0, 0), and one tick makes the clock 6 before
            // saving.
            saved.Core.Numbers[0, 0].NumberText = solution[0, 1].ToString();
            saved.Tick();
            saved.Save();

            var resumed = new ShellViewModel(new EventAggregator());
            Assert.Equal(Difficulty.Medium, resumed.Difficulty);
            Assert.Equal(6, resumed.Time);
            // One pair per cell, row by row: index 0 holds the clash digit and is editable, and
            // every other cell holds the solution and is locked.
            Assert.Equal(solution.Cast<int>().Select((number, i) => Tuple.Create(i == 0 ? solution[0, 1] : number, i == 0)),
                resumed.Core.Numbers.Cast<NumberCell>().Select(cell => Tuple.Create(cell.Number, cell.Editable)));
            // The resumed board is validated at once, so the saved clash shows.
            Assert.False(resumed.Core.Numbers[0, 0].Valid);
        }
    }
}
