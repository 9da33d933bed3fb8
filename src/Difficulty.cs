namespace Sudoku.Core
{
    /// <summary>
    /// This enum describes difficulty of the puzzle
    /// </summary>
    enum Difficulty
    {
        /// <summary>
        /// Invalid is the default value, so an unset difficulty makes GenerateBoard blank no cells.
        /// </summary>
        Invalid,
        Easy,
        Medium,
        Hard
    }
}
