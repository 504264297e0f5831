/*
 * Shows a dialog-themed screen for an unhandled error whose message and stack trace arrive as
 * intent extras under the two keys below. Each extra is read as text and then removed from the
 * Intent. If an IModalProvider can be resolved, it builds the error modal and Finish closes the
 * activity from either callback. Otherwise a plain non-cancellable alert is shown and MainApp
 * tries to upload the error report.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Cirrious.CrossCore;
using Reach.ElvoVia.Contracts;

namespace Reach.ElvoVia.Android
{
    [Activity(Label = "GenericErrorActivity", Theme = "@style/DialogStyle")]
    public class GenericErrorActivity : Activity
    {
        /// <summary>
        /// These are the extra keys used when starting this activity. A missing extra leaves the
        /// matching value as an empty string.
        /// </summary>
        internal static string ErrorMessageKey = "Reach.ElvoVia.Android.GenericErrorActivity.ErrorMessage";
        internal static string ErrorStackTraceKey = "Reach.ElvoVia.Android.GenericErrorActivity.ErrorStackTrace";

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // The window title feature has to be requested before content is added, so this comes
            // before any dialog is built.
            RequestWindowFeature(WindowFeatures.NoTitle);

            var errorMessage = string.Empty;
            if (Intent.HasExtra(ErrorMessageKey))
            {
                errorMessage = Intent.Extras.Get(ErrorMessageKey).ToString();
                // so it wont be passed around in intent after fix reboot
                Intent.RemoveExtra(ErrorMessageKey);
            }

            var errorStackTrace = string.Empty;
            if (Intent.HasExtra(ErrorStackTraceKey))
            {
                errorStackTrace = Intent.Extras.Get(ErrorStackTraceKey).ToString();
                // so it wont be passed around in intent after fix reboot
                Intent.RemoveExtra(ErrorStackTraceKey);
            }

            if (ModalProvider != null)
            {
                ModalProvider.GetOnErrorModal(Resources.GetString(Resource.String.UnhandledErrorDialogMessage), errorMessage, errorStackTrace, Finish, Finish).Show();
            }
            else
            {
                var builder = new AlertDialog.Builder(this);
                builder.SetCancelable(false);
                builder.SetMessage(Resources.GetString(Resource.String.UnhandledErrorDialogMessage));
		        builder.SetNeutralButton(Resources.GetString(Resource.String.OkButton), (a, b) => Finish());
                builder.Show();

                // Attempt to upload crash report.
                MainApp.Current.AttemptToUploadError(errorMessage, errorStackTrace);
            }
        }

        private IModalProvider ModalProvider
        {
            // Any exception thrown by resolution, for instance when nothing is registered, becomes
            // null, which sends OnCreate down the plain-alert branch.
            get { try { return Mvx.Resolve<IModalProvider>(); } catch (Exception) { return null; } }
        }
    }
}
