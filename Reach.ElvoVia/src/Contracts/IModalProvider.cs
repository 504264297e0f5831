/*
 * Builds busy, alert, yes/no and error dialogs from text and optional callbacks; only the error
 * dialog requires its message, error text and stack trace, while every other parameter defaults to
 * an empty string, false or a null action.
 */
using System;

namespace Reach.ElvoVia.Contracts
{
    public interface IModalProvider
    {
        IBusyModal GetBusyModal(string title = "", Action onCancel = null, bool showProgressBar = false, string progressText = "");
        IAlertModal GetAlertModal(string messageText = "", Action onOk = null);
        IYesNoModal GetYesNoModal(string messageText = "", Action onYes = null, Action onNo = null, string yesButtonText = "", string noButtonText = "");
        IOnErrorModal GetOnErrorModal(string messageText, string errorMessage, string stackTrace, Action onOk = null, Action onUploadErrorDetail = null);
    }
}
