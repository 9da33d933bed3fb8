/*
 * Persists one saved game in application settings: board and enabled strings, elapsed time, and
 * difficulty stored as an int. SaveBoard and Clear write and then Save, while LoadBoard only reads
 * back what the last save or clear left.
 */
using Sudoku.Properties;

namespace Sudoku.Core {

    static internal class SettingsManager {

        public static void Clear() {
            Settings.Default.lastgame_board = "";
            Settings.Default.lastgame_board_enabled = "";
            Settings.Default.lastgame_time = 0;
            Settings.Default.lastgame_difficulty = 0;
            Settings.Default.Save();
        }

        public static void LoadBoard(out int time, out string board, out string enabled, out Difficulty difficulty) {
            time = Settings.Default.lastgame_time;
            board = Settings.Default.lastgame_board;
            enabled = Settings.Default.lastgame_board_enabled;
            // The stored int is cast back, so after Clear this yields the Difficulty whose value
            // is 0.
            difficulty = (Difficulty)Settings.Default.lastgame_difficulty;
        }

        public static void SaveBoard(int time, string board, string enabled, Difficulty difficulty) {
            Settings.Default.lastgame_board = board;
            Settings.Default.lastgame_board_enabled = enabled;
            Settings.Default.lastgame_time = time;
            Settings.Default.lastgame_difficulty = (int)difficulty;
            Settings.Default.Save();
        }
    }
}
