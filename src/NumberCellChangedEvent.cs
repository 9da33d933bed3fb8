namespace Sudoku.Core {

    /// <summary>
    /// Published by a NumberCell when its number is set; SudokuCore.OnNumberChanged takes it.
    /// </summary>
    internal class NumberCellChangedEvent {
    }
}
