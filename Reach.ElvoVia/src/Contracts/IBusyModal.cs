/*
 * Disposable busy dialog with a title, a cancel command, and an optional progress bar with
 * percentage and caption.
 */
using System;
using System.Windows.Input;

namespace Reach.ElvoVia.Contracts
{
    public interface IBusyModal : IModal, IDisposable
    {
        string TitleText { get; set; }
        ICommand CancelCommand { get; set; }
        void SetProgressBarVisible(bool isVisible);
        string ProgressBarText { get; set; }
        void SetProgress(int percentComplete);
    }
}
