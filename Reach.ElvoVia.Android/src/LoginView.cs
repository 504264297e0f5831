/*
 * Prepares the login screen by applying the app typeface to the email, password, button and
 * message controls and styling the remember-me checkbox. On large-height screens it adds a 10 dp
 * margin under the email box. Before any of that, HandleIntentParams shows a one-off alert when
 * the activity was started with a changed-login message. The controls are found fresh through
 * FindViewById on each access.
 */
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Reach.ElvoVia.Android.Styles;
using Reach.ElvoVia.Contracts.View;
using Android.Widget;
using Android.Util;
using Java.IO;
using Reach.ElvoVia.Services;
using Reach.ElvoVia.ViewModels;

namespace Reach.ElvoVia.Android
{
    [Activity(Label = "BelreVan", Icon = "@drawable/icon")]
    public class LoginView : BaseMvvmActivity<LoginViewModel>, ILoginView
    {
        /// <summary>
        /// Extra keys for intents that open this screen. Of the three, only ChangedLoginKey is read
        /// in this class.
        /// </summary>
        internal static string FailedLoginKey = "Reach.ElvoVia.Android.LoginActivity.FailedLogin";
        internal static string ChangedLoginKey = "Reach.ElvoVia.Android.LoginActivity.ChangeLogin";
        internal static string UnhandledErrorLoginKey = "Reach.ElvoVia.Android.LoginActivity.UnhandledErrorLoginKey";

        protected override void ShowContentView()
        {
            SetContentView(Resource.Layout.LoginView);
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // LoadView runs only after base.OnCreate has finished, so the controls it looks up
            // come from the layout set by then.
            LoadView();
        }

        protected override void OnStop()
        {
            base.OnStop();
        }

        protected override void OnPause ()
        {
            base.OnPause ();
        }
            
        public void LoadView()
        {
            // Check if this activity was started from changing login.
            HandleIntentParams();

            var typeface = RenderingHelper.ApplicationTypeface(Application.Assets);
            LoginEmailTextbox.SetTypeface(typeface, TypefaceStyle.Normal);

            if (RenderingHelper.LargeScreenHeight)
            {
                var emailTextboxLayout = (ViewGroup.MarginLayoutParams)LoginEmailTextbox.LayoutParameters;
                emailTextboxLayout.BottomMargin = RenderingHelper.ConvertDpToPixels(10);
            }

            LoginPasswordTextbox.SetTypeface(typeface, TypefaceStyle.Normal);
            LoginButton.SetTypeface(typeface, TypefaceStyle.Normal);
            LoginMessage.SetTypeface(typeface, TypefaceStyle.Normal);
            StyleHelper.SetDrawableImageAndStyle(RememberMeCheckBox, this, 15f);
        }

        public void HandleIntentParams()
        {
            // The extra is removed after reading so that a later call on the same Intent finds
            // nothing and shows no second alert. An absent or empty message shows no alert at all.
            var changedLoginMessage = string.Empty;
            if (Intent.HasExtra(ChangedLoginKey))
            {
                EventLogging.Log(EventSeverity.InformationOnly, "has changed login");
                changedLoginMessage = Intent.Extras.Get(ChangedLoginKey).ToString();
                Intent.RemoveExtra(ChangedLoginKey);
            }

            if (!string.IsNullOrEmpty(changedLoginMessage))
            {
                AlertDialog.Builder builder = new AlertDialog.Builder(this);
                builder.SetCancelable(false);
                builder.SetMessage(changedLoginMessage);
		        // OK only dismisses the dialog.
		        builder.SetPositiveButton(Resources.GetString(Resource.String.OkButton), (a, b) => { });
                builder.Show();
            }
        }


        /// <summary>
        /// This and the properties below repeat the lookup on every access and yield null if the
        /// current layout has no view with that id.
        /// </summary>
        private EditText LoginEmailTextbox
        {
            get { return FindViewById<EditText>(Resource.Id.loginEmailTextBox); }
        }

        private EditText LoginPasswordTextbox
        {
            get { return FindViewById<EditText>(Resource.Id.loginPasswordTextBox); }
        }

        private Button LoginButton
        {
            get { return FindViewById<Button>(Resource.Id.loginButton); }
        }

        private TextView LoginMessage
        {
            get { return FindViewById<TextView>(Resource.Id.loginMessage); }
        }

        private CheckBox RememberMeCheckBox
        {
            get { return FindViewById<CheckBox>(Resource.Id.loginRememberMeCheckBox); }
        }
    }
}
