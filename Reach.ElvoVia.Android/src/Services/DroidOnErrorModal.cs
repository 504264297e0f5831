/*
 * Builds a non-cancelable error dialog with OK and upload buttons and runs the command that
 * matches the button pressed. Both button texts are read from resources first, then the dialog is
 * built on the main thread; Show, Close and MessageText queue their dialog calls the same way.
 */
using Reach.ElvoVia.Contracts;
using Reach.ElvoVia.Support;
using System.Windows.Input;
using Android.App;
using Android.Content;

namespace Reach.ElvoVia.Android.Services
{
    /// <summary>
    /// Error message with OK and upload buttons; upload first sends the error details to the
    /// server (CallSupportTasksModal), then runs UploadErrorCommand. Every dialog call is pushed
    /// onto the main thread.
    /// </summary>
    public class DroidOnErrorModal : CallSupportTasksModal, IOnErrorModal
    {
        private AlertDialog _AlertDialog;
        private Context _ParentContext;

        public DroidOnErrorModal(ISupportTasks supportTasks, Context parentContext, string messageText) : base(supportTasks)
        {
            _ParentContext = parentContext;
            string okButtonText = _ParentContext.Resources.GetString(Resource.String.OkButton);
            string uploadButtonText = _ParentContext.Resources.GetString(Resource.String.UploadErrorButton);
            this.InvokeOnMainThread(() =>
            {
                var alert = new AlertDialog.Builder(_ParentContext);
                // OkCommand is read only when the button is clicked, so it may be set after the
                // constructor returns.
                alert.SetNeutralButton(okButtonText, (sender, e) => Run(OkCommand));
                alert.SetPositiveButton(uploadButtonText, (sender, e) =>
                {
                    // UploadErrorToWebserver is called first, and only then is the upload command
                    // run.
                    UploadErrorToWebserver();
                    Run(UploadErrorCommand);
                });

                alert.SetCancelable(false);
                alert.SetMessage(messageText);
                _AlertDialog = alert.Create();
            });
        }

        void Run(ICommand command)
        {
            // A null command, or one whose CanExecute is false, is skipped; the modal itself is
            // passed as the parameter.
            if (command != null && command.CanExecute(this))
            {
                command.Execute(this);
            }
        }

        public ICommand OkCommand { get; set; }

        public ICommand UploadErrorCommand { get; set; }

        public void Show()
        {
            this.InvokeOnMainThread(() => { _AlertDialog.Show(); });
        }

        public void Close()
        {
            // Cancel closes the dialog without a button press, so neither OkCommand nor
            // UploadErrorCommand runs.
            this.InvokeOnMainThread(() => { _AlertDialog.Cancel(); });
        }

        public string MessageText { set { this.InvokeOnMainThread(() => { _AlertDialog.SetMessage(value); }); } }
    }
}
