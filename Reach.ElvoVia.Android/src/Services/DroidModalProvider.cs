/*
 * Builds the app's Android dialogs for busy, alert, yes/no and error cases on the activity that
 * the view lifecycle manager reports as current at call time. Each factory creates the dialog,
 * sets its texts, and gives every button an MvxCommand. The command runs the caller's action when
 * one is passed. Otherwise it closes that same dialog. A supplied action replaces the default
 * close, so closing is then left to the action or to the modal itself.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Cirrious.MvvmCross.ViewModels;
using Reach.ElvoVia.Contracts;
using System;

namespace Reach.ElvoVia.Android.Services
{
    public class DroidModalProvider : IModalProvider
    {
        /// <summary>
        /// Asked for the current activity on every call, so each new dialog attaches to the
        /// activity on top at that moment.
        /// </summary>
        private IDroidViewLifecycleManager _ViewLifecycleManager;
        /// <summary>
        /// Used only by the error dialog.
        /// </summary>
        private readonly ISupportTasks _SupportTasks;

        public DroidModalProvider(IDroidViewLifecycleManager viewLifecycleManager, ISupportTasks supportTasks)
        {
            _ViewLifecycleManager = viewLifecycleManager;
            _SupportTasks = supportTasks;
        }

        #region IModalProvider Members

        /// <summary>
        /// Gets the busy modal.
        /// </summary>
        public IBusyModal GetBusyModal(string title = "", Action onCancel = null, bool showProgressBar = false, string progressText = "")
        {
            // A modal obtained earlier stays bound to the activity that was current then.
            Activity currentActivity = _ViewLifecycleManager.GetCurrentActivity();

            DroidBusyModal modal = new DroidBusyModal(currentActivity, _ViewLifecycleManager);
            modal.TitleText = title;

            if (onCancel != null)
                modal.CancelCommand = new Cirrious.MvvmCross.ViewModels.MvxCommand(onCancel);
            else
                modal.CancelCommand = new MvxCommand(() => 
                    {
                        // The lambda captures this modal, so the default cancel closes exactly the
                        // dialog returned here.
                        modal.Close();
                    });

            // With the defaults, the progress bar is hidden and its text is empty.
            modal.SetProgressBarVisible(showProgressBar);
            modal.ProgressBarText = progressText;
            return modal;
        }

        /// <summary>
        /// Gets the alert modal.
        /// </summary>
        public IAlertModal GetAlertModal(string messageText = "", Action onOk = null)
        {
            Activity currentActivity = _ViewLifecycleManager.GetCurrentActivity();

            // The dialog gets its layout inflater from the same activity it is shown on.
            DroidAlertModal modal = new DroidAlertModal(currentActivity, currentActivity.LayoutInflater, messageText);

            if (onOk != null)
                modal.OkCommand = new MvxCommand(onOk);
            else
                modal.OkCommand = new MvxCommand(() => 
                    {
                        modal.Close();
                    });

            return modal;
        }

        /// <summary>
        /// Gets the yes no modal.
        /// </summary>
        public IYesNoModal GetYesNoModal(string messageText = "", Action onYes = null, Action onNo = null, string yesButtonText = "", string noButtonText = "")
        {
            Activity currentActivity = _ViewLifecycleManager.GetCurrentActivity();

            // Empty button texts are passed through as given; what the buttons then show is up to
            // DroidYesNoModal.
            DroidYesNoModal modal = new DroidYesNoModal(currentActivity, messageText, yesButtonText, noButtonText);

            if (onYes != null)
                modal.YesCommand = new MvxCommand(onYes);
            else
                modal.YesCommand = new MvxCommand(() =>
                {
                    modal.Close();
                });

            // Yes and No are wired separately, so passing only onYes still leaves No closing the
            // dialog.
            if (onNo != null)
                modal.NoCommand = new MvxCommand(onNo);
            else
                modal.NoCommand = new MvxCommand(() => 
                {
                    modal.Close();
                });

            return modal;
        }

        /// <summary>
        /// Gets the on error modal.
        /// </summary>
        public IOnErrorModal GetOnErrorModal(string messageText, string errorMessage, string stackTrace, Action onOk = null, Action onUploadErrorDetail = null)
        {
            Activity currentActivity = _ViewLifecycleManager.GetCurrentActivity();

            DroidOnErrorModal modal = new DroidOnErrorModal(_SupportTasks, currentActivity, messageText);

            // The error text and stack trace are set after construction; only the message text
            // goes through the constructor.
            modal.ErrorMessage = errorMessage;
            modal.ErrorStackTrace = stackTrace;

            if (onOk != null)
                modal.OkCommand = new MvxCommand(onOk);
            else
                modal.OkCommand = new MvxCommand(() =>
                        {
                            modal.Close();
                        });

            // Without an upload action, the upload button just closes the dialog, the same as the
            // default OK.
            if (onUploadErrorDetail != null)
                modal.UploadErrorCommand = new MvxCommand(onUploadErrorDetail);
            else
                modal.UploadErrorCommand = new MvxCommand(() =>
                        {
                            modal.Close();
                        });

            return modal;
        }

        #endregion
    }
}
