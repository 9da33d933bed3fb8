/*
 * Keeps one saved game as four user-scoped values, read and written through the single Default
 * instance: the board and the editable flags as strings, the clock and the difficulty as ints.
 */
using System.Configuration;

namespace Sudoku.Properties {

    /// <summary>
    /// The saved last game, kept in the user's config file between runs.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase {

        /// <summary>
        /// One shared instance for the whole program, wrapped by Synchronized so reads and writes
        /// from different threads are serialized.
        /// </summary>
        private static readonly Settings _default = (Settings)Synchronized(new Settings());

        public static Settings Default { get { return _default; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string lastgame_board {
            get { return (string)this["lastgame_board"]; }
            set { this["lastgame_board"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string lastgame_board_enabled {
            get { return (string)this["lastgame_board_enabled"]; }
            set { this["lastgame_board_enabled"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int lastgame_time {
            get { return (int)this["lastgame_time"]; }
            set { this["lastgame_time"] = value; }
        }

        /// <summary>
        /// Kept as a plain int, not as the Difficulty type.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("0")]
        public int lastgame_difficulty {
            get { return (int)this["lastgame_difficulty"]; }
            set { this["lastgame_difficulty"] = value; }
        }
    }
}
