using Caliburn.Micro;
using Sudoku.ViewModels;
using Sudoku.Views;
using System;
using System.Threading;
using System.Windows.Forms;

namespace Sudoku {

    static class Program {

        [STAThread]
        static void Main() {
            Application.EnableVisualStyles();
            // Taken on the UI thread before anything publishes, so every handler runs there.
            PlatformProvider.Current = new FormsPlatformProvider(new WindowsFormsSynchronizationContext());
            Application.Run(new ShellView(new ShellViewModel(new EventAggregator())));
        }
    }

    /// <summary>
    /// Runs what Caliburn.Micro hands to the UI thread on the Windows Forms thread, where the
    /// default provider would run it on the publishing pool thread.
    /// </summary>
    internal class FormsPlatformProvider : DefaultPlatformProvider {

        private readonly SynchronizationContext _context;

        public FormsPlatformProvider(SynchronizationContext context) {
            _context = context;
        }

        public override void BeginOnUIThread(Action action) {
            _context.Post(state => action(), null);
        }
    }
}
