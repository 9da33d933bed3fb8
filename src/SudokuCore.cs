/*
 * Holds a 9x9 grid of cells and, at construction, builds three further views over the same cell
 * objects: nine 3x3 boxes, nine rows and nine columns. GenerateBoard copies a random full solution
 * into the cells, blanks a share of them chosen by difficulty, and marks only the blanked cells as
 * editable. OnNumberChanged rechecks all cells through the row, column and box views, flags
 * duplicates as invalid, and sets Finished once nothing is empty or invalid. Because the views
 * hold the same objects as Numbers, a change made through one is seen by all.
 */
using Caliburn.Micro;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sudoku.Core
{
    /// <summary>
    /// This class is used to perform operations on Sudoku grid,
    /// Caliburn.Micro usage excludes its usage for View Models only
    /// </summary>
    class SudokuCore
    {
        /// <summary>
        /// For Invalid, or any value other than Easy, Medium and Hard, GenerateBoard removes no
        /// numbers.
        /// </summary>
        private Difficulty _difficulty;
        private List<List<NumberCell>> _numbersGrids;
        private List<List<NumberCell>> _numbersRows;
        private List<List<NumberCell>> _numbersCols;
        public NumberCell[,] Numbers { get; private set; }
        public List<List<NumberCell>> NumbersGrids { get { return _numbersGrids; } }
        public bool Finished { get; private set; }

        public SudokuCore(IEventAggregator events, Difficulty difficulty)
        {
            _difficulty = difficulty;
            Numbers = new NumberCell[9, 9];
            for (int row = 0; row < 9; row++)
                for (int col = 0; col < 9; col++)
                    Numbers[row, col] = new NumberCell(events);

            // Boxes are added in order gridRow * 3 + gridCol, each listing its cells left to
            // right, top to bottom; for example, box 4 holds Numbers[3..5, 3..5].
            _numbersGrids = new List<List<NumberCell>>();
            for (int gridRow = 0; gridRow < 3; gridRow++)
                for (int gridCol = 0; gridCol < 3; gridCol++)
                {
                    List<NumberCell> gridList = new List<NumberCell>();
                    for (int row = 0; row < 3; row++)
                        for (int col = 0; col < 3; col++)
                            gridList.Add(Numbers[gridRow * 3 + row, gridCol * 3 + col]);
                    NumbersGrids.Add(gridList);
                }
            _numbersRows = new List<List<NumberCell>>();
            for (int row = 0; row < 9; row++)
            {
                List<NumberCell> rowList = new List<NumberCell>();
                for (int col = 0; col < 9; col++)
                    rowList.Add(Numbers[row, col]);
                _numbersRows.Add(rowList);
            }
            _numbersCols = new List<List<NumberCell>>();
            for (int col = 0; col < 9; col++)
            {
                List<NumberCell> colList = new List<NumberCell>();
                for (int row = 0; row < 9; row++)
                    colList.Add(Numbers[row, col]);
                _numbersCols.Add(colList);
            }
        }

        public void GenerateBoard()
        {
            int removeNumbersCount = 0;
            switch (_difficulty)
            {
                case Difficulty.Easy:
                    // Numbers.Length is 81, so Easy blanks (int)32.4 = 32 cells, Medium (int)40.5
                    // = 40, and Hard (int)48.6 = 48.
                    removeNumbersCount = (int)(Numbers.Length * 0.4);
                    break;
                case Difficulty.Medium:
                    removeNumbersCount = (int)(Numbers.Length * 0.5);
                    break;
                case Difficulty.Hard:
                    removeNumbersCount = (int)(Numbers.Length * 0.6);
                    break;
            }

            // Overall Sudoku solution, fill board with this solution
            int[,] solution = SudokuSolutions.GetRandomSolution();

            // Copy random solution to current Sudoku grid
            for (int row = 0; row < 9; row++)
                for (int col = 0; col < 9; col++)
                    Numbers[row, col].Number = solution[row, col];

            // Now after having finish and complete solution, now generate unsolved grid
            // WARNING: Not a consistent algorithm, there are many ways to generate unsolved grid
            var rnd = new Random();
            // Picks random cells and counts only those still holding a number, so an already blank
            // cell is skipped and retried, and the number of cells set to 0 by this loop equals
            // removeNumbersCount.
            while (removeNumbersCount > 0)
            {
                int x = rnd.Next(0, 9);
                int y = rnd.Next(0, 9);
                if (Numbers[x, y].Number != 0)
                {
                    Numbers[x, y].Number = 0;
                    removeNumbersCount--;
                }
            }

            // Editable is set after removal so that the given numbers stay locked and only the
            // blanked cells accept input.
            for (int x = 0; x < 9; x++)
                for (int y = 0; y < 9; y++)
                    Numbers[x, y].Editable = Numbers[x, y].Number == 0;
            Finished = false;
        }

        public void OnNumberChanged(NumberCellChangedEvent e)
        {
            List<NumberCell> invalidCells = FindInvalidCells();
            // Every cell is reset to valid before the new flags are applied, so a cell that was a
            // duplicate earlier but no longer is gets cleared.
            _numbersRows.ForEach(row => row.ForEach(cell => cell.Valid = true));
            invalidCells.ForEach(cell => cell.Valid = false);

            int nonFilledCells = 0;
            foreach (var row in _numbersRows)
                nonFilledCells += row.Count(cell => cell.Number == 0);

            // Finished is only set to true here; GenerateBoard resets it for a new game.
            if (invalidCells.Count == 0 && nonFilledCells == 0) Finished = true;
        }

        private List<NumberCell> FindInvalidCells()
        {
            List<NumberCell> invalidCells = new List<NumberCell>();
            foreach (var row in _numbersRows)
            {
                // A cell is invalid when it holds a nonzero number that another cell in the same
                // row also holds; both cells of the pair are flagged, so two 5s in row 0 mark
                // both. Empty cells (0) never conflict.
                var result = row.Where(cell => cell.Number != 0 && 
                    row.Exists(cell2 => cell2 != cell && cell2.Number == cell.Number));
                invalidCells.AddRange(result);
            }
            foreach (var col in _numbersCols)
            {
                var result = col.Where(cell => cell.Number != 0 &&
                    col.Exists(cell2 => cell2 != cell && cell2.Number == cell.Number));
                invalidCells.AddRange(result);
            }
            foreach (var grid in _numbersGrids)
            {
                var result = grid.Where(cell => cell.Number != 0 &&
                    grid.Exists(cell2 => cell2 != cell && cell2.Number == cell.Number));
                invalidCells.AddRange(result);
            }
            // One cell can be added by its row, column and box checks alike, so Distinct drops the
            // repeated entries.
            return invalidCells.Distinct().ToList();
        }
    }
}
