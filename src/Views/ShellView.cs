/*
 * Builds the game window in code and binds each of the 81 text boxes both ways to a NumberCell of
 * the current board. Typed text is written into the cell's NumberText, and the cell's
 * PropertyChanged redraws its box. A change of the view model's Core rebinds every box, and any
 * view model change redraws the status line. A one-second timer drives Tick, and closing the
 * window saves the game unless it is finished.
 */
using Sudoku.Core;
using Sudoku.ViewModels;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Sudoku.Views {

    /// <summary>
    /// The game window: a Game menu, the 81 cells laid out box by box and a status line.
    /// </summary>
    internal class ShellView : Form {

        /// <summary>
        /// Layout in pixels: the board is 9 cells plus a gap before, between and after the three
        /// box columns, so 9 × 34 + 4 × 6 = 330 wide.
        /// </summary>
        private const int CellSize = 34;
        private const int BoxGap = 6;

        private readonly ShellViewModel _viewModel;
        // Indexed box by box as SudokuCore.NumbersGrids, so box i / 9 and cell i % 9 in it.
        private readonly TextBox[] _boxes = new TextBox[81];
        private readonly NumberCell[] _cells = new NumberCell[81];
        private readonly PropertyChangedEventHandler[] _cellHandlers = new PropertyChangedEventHandler[81];
        private readonly Label _status = new Label();

        public ShellView(ShellViewModel viewModel) {
            _viewModel = viewModel;
            Text = "Sudoku";
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;

            var game = new ToolStripMenuItem("Game");
            foreach (var difficulty in new[] { Difficulty.Easy, Difficulty.Medium, Difficulty.Hard })
                game.DropDownItems.Add("New " + difficulty, null, (s, e) => _viewModel.NewGame(difficulty));
            var menu = new MenuStrip();
            menu.Items.Add(game);
            MainMenuStrip = menu;
            Controls.Add(menu);

            int top = menu.PreferredSize.Height + BoxGap;
            int boardSize = 9 * CellSize + 4 * BoxGap;
            var cellFont = new Font(FontFamily.GenericSansSerif, 14);
            for (int i = 0; i < 81; i++) {
                int box = i / 9, cell = i % 9;
                // A copy per pass, so each lambda keeps its own index rather than the loop
                // variable, which ends at 81.
                int index = i;
                // Placed by box, then by cell within the box: i = 40 is box 4, cell 4, at x = 6 +
                // 108 + 34 = 148 and y = top + 142, the centre cell.
                var textBox = new TextBox {
                    MaxLength = 1,
                    TextAlign = HorizontalAlignment.Center,
                    Font = cellFont,
                    Width = CellSize - 2,
                    Location = new Point(
                        BoxGap + (box % 3) * (3 * CellSize + BoxGap) + (cell % 3) * CellSize,
                        top + (box / 3) * (3 * CellSize + BoxGap) + (cell / 3) * CellSize)
                };
                textBox.TextChanged += (s, e) => {
                    // ShowCell setting the box text raises TextChanged as well; the comparison
                    // keeps that echo from being written back into the cell.
                    if (textBox.Text != _cells[index].NumberText) _cells[index].NumberText = textBox.Text;
                };
                // Stored so ShowBoard can detach the very same delegate from a cell it leaves.
                _cellHandlers[i] = (s, e) => ShowCell(index);
                _boxes[i] = textBox;
                Controls.Add(textBox);
            }

            // The last row ends at top + 318, so the status line starts one gap below it.
            _status.Location = new Point(BoxGap, top + boardSize - BoxGap);
            _status.Width = boardSize - 2 * BoxGap;
            Controls.Add(_status);
            ClientSize = new Size(boardSize, _status.Bottom + BoxGap);

            var timer = new Timer { Interval = 1000 };
            timer.Tick += (s, e) => _viewModel.Tick();
            timer.Start();
            // A finished game is not saved, because finishing it cleared the saved one.
            FormClosing += (s, e) => {
                if (!_viewModel.Finished) _viewModel.Save();
            };

            _viewModel.PropertyChanged += (s, e) => {
                if (e.PropertyName == "Core") ShowBoard();
                ShowStatus();
            };
            ShowBoard();
            ShowStatus();
        }

        /// <summary>
        /// Moves each box onto the current board's cell, leaving no handler on the old cells.
        /// </summary>
        private void ShowBoard() {
            for (int i = 0; i < 81; i++) {
                if (_cells[i] != null) _cells[i].PropertyChanged -= _cellHandlers[i];
                _cells[i] = _viewModel.Core.NumbersGrids[i / 9][i % 9];
                _cells[i].PropertyChanged += _cellHandlers[i];
                ShowCell(i);
            }
        }

        private void ShowCell(int index) {
            var cell = _cells[index];
            var textBox = _boxes[index];
            textBox.Text = cell.NumberText;
            textBox.ReadOnly = !cell.Editable;
            textBox.ForeColor = cell.Valid ? Color.Black : Color.Red;
        }

        private void ShowStatus() {
            // 125 seconds shows as 02:05.
            _status.Text = string.Format("{0}   {1:00}:{2:00}{3}", _viewModel.Difficulty,
                _viewModel.Time / 60, _viewModel.Time % 60, _viewModel.Finished ? "   Solved!" : "");
        }
    }
}
