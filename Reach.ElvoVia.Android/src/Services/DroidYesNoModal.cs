/*
 * Builds a non-cancelable yes/no dialog and runs YesCommand or NoCommand for the button pressed.
 * The button texts are resolved before the dialog is created on the main thread; Show, Close and
 * MessageText queue their dialog calls behind that.
 */
using Reach.ElvoVia.Contracts;
using System.Windows.Input;
using Android.App;
using Android.Content;
using Cirrious.CrossCore.Core;

namespace Reach.ElvoVia.Android.Services
{
    /// <summary>
    /// Yes/no question; empty button texts fall back to the app's Yes and No strings. Every dialog
    /// call is pushed onto the main thread.
    /// </summary>
    public class DroidYesNoModal : MvxMainThreadDispatchingObject, IYesNoModal
    {
        private AlertDialog _AlertDialog;
        private Context _ParentContext;

        public DroidYesNoModal(Context parentContext, string messageText, string yesButtonText, string noButtonText)
        {
            _ParentContext = parentContext;
            // Null and empty both count as missing; a text made only of spaces is used as given.
            if (string.IsNullOrEmpty(yesButtonText))
            {
                yesButtonText = _ParentContext.Resources.GetString(Resource.String.Prompt_Yes);
            }
            if (string.IsNullOrEmpty(noButtonText))
            {
                noButtonText = _ParentContext.Resources.GetString(Resource.String.Prompt_No);
            }
            this.InvokeOnMainThread(() =>
            {
                var alert = new AlertDialog.Builder(_ParentContext);
                // The commands are read when a button is clicked, so they may be set after
                // construction.
                alert.SetPositiveButton(yesButtonText, (sender, e) => Run(YesCommand));
                alert.SetNegativeButton(noButtonText, (sender, e) => Run(NoCommand));

                // The user must answer; Back or outside taps do not dismiss it.
                alert.SetCancelable(false);
                alert.SetMessage(messageText);
                _AlertDialog = alert.Create();
            });
        }

        void Run(ICommand command)
        {
            // A null command, or one that cannot run, is skipped; the modal itself is the command
            // parameter.
            if (command != null && command.CanExecute(this))
            {
                command.Execute(this);
            }
        }

        public ICommand YesCommand { get; set; }

        public ICommand NoCommand { get; set; }

        public void Show()
        {
            this.InvokeOnMainThread(() => { _AlertDialog.Show(); });
        }

        public void Close()
        {
            // Cancel closes the dialog without a button press, so neither YesCommand nor NoCommand
            // runs.
            this.InvokeOnMainThread(() => { _AlertDialog.Cancel(); });
        }

        public string MessageText { set { this.InvokeOnMainThread(() => { _AlertDialog.SetMessage(value); }); } }
    }
}
