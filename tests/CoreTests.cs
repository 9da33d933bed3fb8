/*
 * Checks the game core directly, without a view model. It covers how many cells each difficulty
 * blanks, that random solutions are valid grids, and that a clash in a row, column or box marks
 * both cells and clears again. It also covers that only a full clash-free board counts as
 * finished, how NumberText parses typed text, and that the saved game comes back as stored and is
 * empty after Clear.
 */
using Caliburn.Micro;
using Sudoku.Core;
using System;
using System.Linq;
using Xunit;

// The saved game and NumberCell.RaiseEvents are shared by every test.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Sudoku.Tests {

    public class CoreTests {

        /// <summary>
        /// Invalid blanks nothing, so every cell is then a locked clue.
        /// </summary>
        [Theory]
        [InlineData("Easy", 32)]
        [InlineData("Medium", 40)]
        [InlineData("Hard", 48)]
        [InlineData("Invalid", 0)]
        public void GenerateBoardBlanksByDifficultyAndLocksTheClues(string difficulty, int blanks) {
            var core = new SudokuCore(new EventAggregator(), (Difficulty)Enum.Parse(typeof(Difficulty), difficulty));
            core.GenerateBoard();
            // Cast flattens the two-dimensional grid row by row into a list.
            var cells = core.Numbers.Cast<NumberCell>().ToList();
            Assert.Equal(blanks, cells.Count(cell => cell.Number == 0));
            // A cell is editable exactly when it was blanked.
            Assert.All(cells, cell => Assert.Equal(cell.Number == 0, cell.Editable));
        }

        [Fact]
        public void RandomSolutionHoldsEachDigitOnceInEveryRowColumnAndBox() {
            var digits = Enumerable.Range(1, 9);
            for (int run = 0; run < 100; run++) {
                var grid = SudokuSolutions.GetRandomSolution();
                for (int i = 0; i < 9; i++) {
                    Assert.Equal(digits, digits.Select(j => grid[i, j - 1]).OrderBy(n => n));
                    Assert.Equal(digits, digits.Select(j => grid[j - 1, i]).OrderBy(n => n));
                    // Box i starts at row i / 3 * 3 and column i % 3 * 3, so for i = 4, j runs
                    // over rows 3 to 5 and columns 3 to 5.
                    Assert.Equal(digits, digits.Select(j => grid[i / 3 * 3 + (j - 1) / 3, i % 3 * 3 + (j - 1) % 3]).OrderBy(n => n));
                }
            }
        }

        /// <summary>
        /// Each case puts a second 5 in the same row, the same column or the same box as the 5 at
        /// the centre cell (4, 4).
        /// </summary>
        [Theory]
        [InlineData(4, 0)] // row
        [InlineData(0, 4)] // column
        [InlineData(3, 3)] // box
        public void OnNumberChangedMarksBothCellsOfAClashAndClearsTheMarkOnceGone(int row, int col) {
            var core = new SudokuCore(new EventAggregator(), Difficulty.Easy);
            core.Numbers[4, 4].Number = 5;
            core.Numbers[row, col].Number = 5;
            core.OnNumberChanged(new NumberCellChangedEvent());
            // Ordering by the bool puts the other cell first and (4, 4) last, so exactly these two
            // cells must be invalid.
            Assert.Equal(new[] { core.Numbers[row, col], core.Numbers[4, 4] },
                core.Numbers.Cast<NumberCell>().Where(cell => !cell.Valid).OrderBy(cell => cell == core.Numbers[4, 4]));

            core.Numbers[row, col].Number = 0;
            core.OnNumberChanged(new NumberCellChangedEvent());
            Assert.All(core.Numbers.Cast<NumberCell>(), cell => Assert.True(cell.Valid));
        }

        [Fact]
        public void OnNumberChangedFinishesOnlyAFullBoardWithNoClash() {
            var solution = SudokuSolutions.GetRandomSolution();
            var core = new SudokuCore(new EventAggregator(), Difficulty.Easy);
            // Only (0, 0) has row + col equal to 0, so it alone stays blank.
            for (int row = 0; row < 9; row++)
                for (int col = 0; col < 9; col++)
                    core.Numbers[row, col].Number = row + col == 0 ? 0 : solution[row, col];
            core.OnNumberChanged(new NumberCellChangedEvent());
            Assert.False(core.Finished);

            // A digit from the same row fills the board but clashes, so the puzzle still isn't
            // finished.
            core.Numbers[0, 0].Number = solution[0, 1];
            core.OnNumberChanged(new NumberCellChangedEvent());
            Assert.False(core.Finished);

            core.Numbers[0, 0].Number = solution[0, 0];
            core.OnNumberChanged(new NumberCellChangedEvent());
            Assert.True(core.Finished);

            // A new game on the same instance starts unfinished.
            core.GenerateBoard();
            Assert.False(core.Finished);
        }

        [Theory]
        [InlineData("7", 7)]
        [InlineData("", 0)]
        [InlineData("0", 0)]
        [InlineData("12", 0)]
        [InlineData("x", 0)]
        public void NumberTextTakesOneToNineAndBlanksTheCellOtherwise(string text, int number) {
            // Starting at 5 shows that every rejected text really clears the cell.
            var cell = new NumberCell(new EventAggregator()) { Number = 5 };
            cell.NumberText = text;
            Assert.Equal(number, cell.Number);
        }

        [Fact]
        public void SettingsManagerGivesBackTheSavedGameAndNothingAfterClear() {
            int time;
            string board, enabled;
            Difficulty difficulty;
            SettingsManager.SaveBoard(42, "120", "011", Difficulty.Hard);
            SettingsManager.LoadBoard(out time, out board, out enabled, out difficulty);
            Assert.Equal(new object[] { 42, "120", "011", Difficulty.Hard }, new object[] { time, board, enabled, difficulty });

            SettingsManager.Clear();
            SettingsManager.LoadBoard(out time, out board, out enabled, out difficulty);
            Assert.Equal(new object[] { 0, "", "", Difficulty.Invalid }, new object[] { time, board, enabled, difficulty });
        }
    }
}
