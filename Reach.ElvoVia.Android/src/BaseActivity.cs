/*
 * Provides the shared setup for the app's MvvmCross activities: it picks the window title mode,
 * lets the subclass set its layout, applies the app background and a notifications bar to any
 * layout with a Root LinearLayout, and builds a custom action bar from the subclass's title and
 * controller. Menu entries come from the controller's Display flags and are matched back to
 * controller calls by their title text, with logout going through a confirmation dialog first.
 * Navigation helpers start the home, settings, login and about activities, and the orientation
 * helpers pin or release the current screen orientation.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Droid.Views;
using Reach.ElvoVia.Android.Styles;
using Reach.ElvoVia.Controller;
using Reach.ElvoVia.Contracts;
using System;
using Java.Lang.Reflect;

namespace Reach.ElvoVia.Android
{
  [Activity(Label = "BelreVan")]
  public abstract class BaseActivity : MvxActivity, IView
  {
    /// <summary>
    /// Called from OnCreate after the window feature request and before the Root lookup, so the
    /// layout it sets is what the background and notifications bar attach to.
    /// </summary>
    protected abstract void ShowContentView();

    protected abstract string ActivityTitle { get; }

    /// <summary>
    /// May be null; the title and menu-building code check for that before reading its Display
    /// flags.
    /// </summary>
    protected abstract BaseViewController ViewController { get; }

    /// <summary>
    /// Stays null when the layout has no Root view, in which case OnStart shows no notifications.
    /// </summary>
    private NotificationsBar NotificationsBar { get; set; }

    /// <summary>
    /// Read inside OnCreate, so a subclass must set it before calling OnCreate for it to take
    /// effect.
    /// </summary>
    protected bool HideTitle { private get; set; }

    protected void OnCreate(Bundle bundle, bool dontCloseActivity = false)
    {
      base.OnCreate(bundle);
      var createTitle = false;

      // Hide the title of the application so we can replace it with our own customised bar
      if (HideTitle)
      {
        RequestWindowFeature(WindowFeatures.NoTitle);
      }
      else
      {
        createTitle = CreateTitle();
      }

      // Content is set only after the feature request above, because Android rejects window
      // feature requests once content exists.
      ShowContentView();

      // If this activity contains the background image add the result to it (we need this approach because 
      // we cannot load images in a view model because we don't have access to resources)
      var backgroundImage = FindViewById<LinearLayout>(Reach.ElvoVia.Android.Resource.Id.Root);
      if (backgroundImage != null)
      {
        backgroundImage.SetBackgroundDrawable(MainApp.Current.BackgroundImage);
        NotificationsBar = new NotificationsBar(backgroundImage, this);
      }

      // Runs after ShowContentView, and only when CreateTitle reported success, so no custom title
      // is built when the feature request failed.
      if (createTitle && HideTitle == false) 
      {
        CustomiseTitle ();
      }

      // Keep the keyboard hidden when the page opens
      Window.SetSoftInputMode(SoftInput.StateHidden);
    }

    protected override void OnStart()
    {
      base.OnStart();

      // Show any notifications
      if (NotificationsBar != null)
      {
        // DisplayUserNotifications is called on every start, not just the first, including when
        // the user returns to the activity.
        NotificationsBar.DisplayUserNotifications();
      }
    }

    protected virtual bool CreateTitle()
    {
      // Requests an action bar for all pages
      return RequestWindowFeature(WindowFeatures.ActionBar);
    }

    protected virtual void CustomiseTitle()
    {
      // Load the actions bar layout into the page (stops us having to manually manage navigation buttons across both iOS and Android)
      View titleView = LayoutInflater.Inflate(Reach.ElvoVia.Android.Resource.Layout.ActionBarView, null);

      // The custom view is sized to its content horizontally, fills the bar's height and is
      // centred in the bar.
      var titleLayout = new ActionBar.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.MatchParent, GravityFlags.Center);

      // Set the title text and add it to the action bar
      TextView title = titleView.FindViewById<TextView>(Reach.ElvoVia.Android.Resource.Id.txtDetails);
      StyleHelper.SetTitleBarStyle(title, this);
      title.Text = ActivityTitle;

      ActionBar.SetCustomView(titleView, titleLayout);

      ActionBar.SetBackgroundDrawable (Resources.GetDrawable (Reach.ElvoVia.Android.Resource.Drawable.Header));
      ActionBar.SetDisplayShowCustomEnabled(true);
      ActionBar.SetDisplayShowTitleEnabled(false);

      // With no controller, or one whose DisplayHomeMenu is false, the up arrow and the home
      // button are both turned off.
      if (ViewController != null && ViewController.DisplayHomeMenu)
      {
        ActionBar.SetDisplayHomeAsUpEnabled(true);
        ActionBar.SetHomeButtonEnabled(true);
      }
      else
      {
        ActionBar.SetDisplayHomeAsUpEnabled(false);
        ActionBar.SetHomeButtonEnabled(false);
      }
      // Show the overflow menu in the action bar
      MoveMenuToActionBar ();
    }      
    
    private void MoveMenuToActionBar()
    {
      var config = ViewConfiguration.Get(this);

      // This sets the private sHasPermanentMenuKey field of ViewConfiguration to false through
      // reflection, so devices with a hardware menu key still show the overflow menu in the action
      // bar.
      // Platform versions without the field throw NoSuchFieldException and keep their own menu.
      try
      {
        var menuKeyField = config.Class.GetDeclaredField("sHasPermanentMenuKey");
        if (menuKeyField != null)
        {
          menuKeyField.Accessible = true;
          menuKeyField.SetBoolean(config, false);
        }
      }
      catch (Java.Lang.NoSuchFieldException)
      {
      }
    }

    public override bool OnCreateOptionsMenu(IMenu menu)
    {
      base.OnCreateOptionsMenu(menu);

      if (ViewController != null) 
      {
        if (ViewController.DisplayHomeMenu) 
        {
          // Items are added by title only, so each gets item id 0; OnOptionsItemSelected therefore
          // identifies them by their title text.
          menu.Add (Resource.String.Menu_Home);
        }
        if (ViewController.DisplaySettingsMenu) 
        {
          menu.Add (Resource.String.Menu_Settings);
        }
        if (ViewController.DisplayLogoutMenu) 
        {
          menu.Add (Resource.String.Menu_Logout);
        }
        if (ViewController.DisplayAboutMenu) 
        {
          menu.Add (Resource.String.Menu_About);
        }
      }

      // Returning true tells Android to display the menu built above.
      return true;
    }

    public override bool OnOptionsItemSelected(IMenuItem item)
    {
      base.OnOptionsItemSelected(item);
      
      // Titles are compared against the same string resources used to build the menu, ignoring
      // case, so both sides stay in step when a menu string changes.
      if (item.TitleFormatted.ToString().Equals(Resources.GetString(Resource.String.Menu_Home), StringComparison.InvariantCultureIgnoreCase))
      {
        ViewController.HomeMenuSelected();
      }
      else if (item.TitleFormatted.ToString().Equals(Resources.GetString(Resource.String.Menu_Settings), StringComparison.InvariantCultureIgnoreCase))
      {
        ViewController.SettingsMenuSelected();
      }
      else if (item.TitleFormatted.ToString().Equals(Resources.GetString(Resource.String.Menu_Logout), StringComparison.InvariantCultureIgnoreCase))
      {
        DisplayLogoutPrompt();
      }
      else if (item.TitleFormatted.ToString().Equals(Resources.GetString(Resource.String.Menu_About), StringComparison.InvariantCultureIgnoreCase))
      {
        ViewController.AboutMenuSelected ();
      }
      else if (item.ItemId != 0 && ViewController != null && ViewController.DisplayHomeMenu)
      {
        ViewController.HomeMenuSelected();
      }
      
      return true;
    }

    private void DisplayLogoutPrompt ()
    {
      var alert = new AlertDialog.Builder (this);
      // The dialog cannot be dismissed with Back or an outside tap, so the user has to pick Yes or
      // No.
      alert.SetCancelable (false);
      alert.SetMessage (Resources.GetString (Resource.String.Logout_Confirm_Message));

      alert.SetPositiveButton(Resources.GetString(Resource.String.Prompt_Yes), LogoutConfirmed);
      // No just closes the dialog; only Yes reaches LogoutConfirmed and the controller's Logout.
      alert.SetNegativeButton(Resources.GetString(Resource.String.Prompt_No), (sender, args) => { });
      alert.Show();
    }

    private void LogoutConfirmed (object sender, EventArgs args)
    {
      ViewController.Logout();
    }

    public void LoadHomeScreen()
    {
      var intent = new Intent(this, typeof(HomeView));
      // With ClearTop, if a home screen is already in the back stack, the activities above it are
      // closed, so Back from home does not return to them.
      intent.AddFlags(ActivityFlags.ClearTop);
      StartActivity(intent);
    }

    public void LoadSettingsScreen()
    {
      var intent = new Intent(this, typeof(SettingsView));
      StartActivity(intent);
    }

    public void LoadLoginScreen()
    {
      var intent = new Intent(this, typeof(LoginView));
      intent.AddFlags(ActivityFlags.ClearTop);
      StartActivity(intent);
      // The current activity is finished too, so it leaves the back stack even when the login
      // screen was not already in it.
      Finish();
    }
    
    public void LoadAboutScreen()
    {
      var intent = new Intent(this, typeof(AboutView));
      StartActivity(intent);
    }

    // Public properties

    public static IStoragePathProvider StorageLocations
    {
      get
      {
        // Each access resolves the service from the MvvmCross container again; nothing is cached
        // here.
        return Mvx.Resolve<IStoragePathProvider>();
      }
    }

    public static IEventLog EventLogging
    {
      get
      {
        return Mvx.Resolve<IEventLog>();
      }
    }

    public IApplicationStartupService StartupService
    {
      get
      {
        return Mvx.Resolve<IApplicationStartupService>();
      }
    }

    #region Orientation Handling

    /// <summary>
    /// Fixes the orientation to the one the device is currently showing, choosing normal or reverse
    /// from the display rotation, until UnlockScreenOrientation hands the choice back to the
    /// system.
    /// </summary>
    public void LockScreenOrientation ()
    {
      if (Application.Context.Resources.Configuration.Orientation == global::Android.Content.Res.Orientation.Portrait)
      {
        if ((WindowManager.DefaultDisplay.Rotation == SurfaceOrientation.Rotation0) || (WindowManager.DefaultDisplay.Rotation == SurfaceOrientation.Rotation270))
        {
          RequestedOrientation = ScreenOrientation.Portrait;
        }
        else
        {
          RequestedOrientation = ScreenOrientation.ReversePortrait;
        }
      }
      else if (Application.Context.Resources.Configuration.Orientation == global::Android.Content.Res.Orientation.Landscape)
      {
        if ((WindowManager.DefaultDisplay.Rotation == SurfaceOrientation.Rotation90) || (WindowManager.DefaultDisplay.Rotation == SurfaceOrientation.Rotation0))
        {
          RequestedOrientation = ScreenOrientation.Landscape;
        }
        else
        {
          RequestedOrientation = ScreenOrientation.ReverseLandscape;
        }
      }
    }

    public void UnlockScreenOrientation ()
    {
      RequestedOrientation = ScreenOrientation.Unspecified;
    }

    #endregion
  }
}
