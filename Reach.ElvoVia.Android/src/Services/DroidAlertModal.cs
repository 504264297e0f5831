/*
 * Wraps an Android AlertDialog with one neutral OK button behind IAlertModal, and runs the
 * dialog's creation, showing, cancelling and message changes through InvokeOnMainThread. The
 * constructor reads the button label from resources and builds a dialog the user cannot dismiss
 * with the back key or an outside tap. Show, Close and MessageText then act on that stored dialog.
 * Pressing OK runs OkCommand only if its CanExecute, given this modal, returns true.
 */
using Reach.ElvoVia.Contracts;
using System.Windows.Input;
using Android.App;
using Android.Content;
using Android.Views;
using Cirrious.CrossCore.Core;

namespace Reach.ElvoVia.Android.Services
{
    public class DroidAlertModal : MvxMainThreadDispatchingObject, IAlertModal
    {
        private AlertDialog _AlertDialog;
        private Context _ParentContext;
        private ICommand _OkCommand;
        private string _Message;

        public DroidAlertModal(Context parentContext, LayoutInflater inflater, string message = "")
        {
            try
            {
                _ParentContext = parentContext;
                _Message = message;
                string okButtonText = _ParentContext.Resources.GetString(Resource.String.AlertBoxOk);
                // The label is read before dispatching. The builder and the dialog are made inside
                // the main-thread callback, which is where _AlertDialog gets assigned.
                this.InvokeOnMainThread(() =>
                {
                    var alert = new AlertDialog.Builder(_ParentContext);
                    alert.SetNeutralButton(okButtonText, okButton_Click);

                    alert.SetCancelable(false);
                    alert.SetMessage(_Message);
                    _AlertDialog = alert.Create();
                });
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        void okButton_Click(object sender, System.EventArgs e)
        {
            if (_OkCommand != null && _OkCommand.CanExecute(this))
            {
                _OkCommand.Execute(this);
            }
        }

        public ICommand OkCommand
        {
            get
            {
                return _OkCommand;
            }
            // Unsubscribing from the old command first keeps a replaced command from still calling
            // OkCommand_CanExecuteChanged. Setting null only detaches.
            set
            {
                if (_OkCommand != null)
                {
                    _OkCommand.CanExecuteChanged -= OkCommand_CanExecuteChanged;
                }
                _OkCommand = value;
                if (_OkCommand != null)
                {
                    _OkCommand.CanExecuteChanged += OkCommand_CanExecuteChanged;
                }
            }
        }

        void OkCommand_CanExecuteChanged(object sender, System.EventArgs e)
        {
            OkCommand.CanExecute(null);
        }

        public void Show()
        {
            this.InvokeOnMainThread(() => { _AlertDialog.Show(); });
        }

        public void Close()
        {
            // Cancel dismisses the dialog without going through okButton_Click, so OkCommand is
            // not run.
            this.InvokeOnMainThread(() => { _AlertDialog.Cancel(); });
        }

        /// <summary>
        /// Write-only. It changes the text of the dialog that already exists and leaves _Message as
        /// it was.
        /// </summary>
        public string MessageText { set { this.InvokeOnMainThread(() => { _AlertDialog.SetMessage(value); }); } }
    }
}
