using System;
using System.Collections.Generic;
using System.Windows.Input;
using Android.OS;
using Android.Views;
using Reach.ElvoVia.Controller;
using Reach.ElvoVia.ViewModels;

namespace Reach.ElvoVia.Android
{
  /// <summary>
  /// Base of the screens driven by a view model rather than a controller: the title and the menu
  /// come from the view model, so there is no ViewController.
  /// </summary>
  public abstract class BaseMvvmActivity<TViewModel> : BaseActivity where TViewModel : BaseViewModel
  {
    public new TViewModel ViewModel
    {
      get { return (TViewModel)base.ViewModel; }
      set { base.ViewModel = value; }
    }

    protected override void OnCreate(Bundle bundle)
    {
      OnCreate(bundle, false);
    }

    protected override string ActivityTitle
    {
      get { return ViewModel.Title; }
    }

    protected override BaseViewController ViewController
    {
      get { return null; }
    }

    /// <summary>
    /// The menu items the view model offers now, each with its string and its command.
    /// </summary>
    private IEnumerable<KeyValuePair<int, ICommand>> MenuCommands
    {
      get
      {
        if (ViewModel.DisplayHomeMenu)
        {
          yield return new KeyValuePair<int, ICommand>(Resource.String.Menu_Home, ViewModel.HomeMenuCommand);
        }
        if (ViewModel.DisplaySettingsMenu)
        {
          yield return new KeyValuePair<int, ICommand>(Resource.String.Menu_Settings, ViewModel.SettingsMenuCommand);
        }
        if (ViewModel.DisplayLogoutMenu)
        {
          yield return new KeyValuePair<int, ICommand>(Resource.String.Menu_Logout, ViewModel.LogoutMenuCommand);
        }
        if (ViewModel.DisplayAboutMenu)
        {
          yield return new KeyValuePair<int, ICommand>(Resource.String.Menu_About, ViewModel.AboutMenuCommand);
        }
      }
    }

    public override bool OnCreateOptionsMenu(IMenu menu)
    {
      base.OnCreateOptionsMenu(menu);
      foreach (var item in MenuCommands)
      {
        menu.Add(item.Key);
      }
      return true;
    }

    /// <summary>
    /// Items are matched by their title, as in BaseActivity; BaseActivity's own handling is not
    /// called because it needs a controller.
    /// </summary>
    public override bool OnOptionsItemSelected(IMenuItem item)
    {
      foreach (var menuCommand in MenuCommands)
      {
        if (item.TitleFormatted.ToString().Equals(Resources.GetString(menuCommand.Key), StringComparison.InvariantCultureIgnoreCase))
        {
          if (menuCommand.Value.CanExecute(null))
          {
            menuCommand.Value.Execute(null);
          }
          break;
        }
      }
      return true;
    }
  }
}
