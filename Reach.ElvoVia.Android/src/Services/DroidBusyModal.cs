/*
 * Shows a modal busy dialog for one activity and keeps its title, progress text, progress bar and
 * cancel button in step with what callers set. The constructor subscribes to the lifecycle manager
 * and queues the building of the dialog onto the main thread; later setters, Show and Close queue
 * their own view work the same way. Each setter stores its value at once, so the getters answer
 * without waiting for the main thread. When the owning activity is destroyed, Dispose unsubscribes
 * and dismisses the dialog.
 */
using Reach.ElvoVia.Contracts;
using System.Windows.Input;
using Android.App;
using Android.Views;
using Android.Widget;
using Cirrious.CrossCore.Core;

namespace Reach.ElvoVia.Android.Services
{
    /// <summary>
    /// Busy popup (title, progress bar, progress text and cancel button of WorkInProgressScreenLayout);
    /// every dialog call is pushed onto the main thread. It closes when its activity is destroyed.
    /// </summary>
    public class DroidBusyModal : MvxMainThreadDispatchingObject, IBusyModal
    {
        private AlertDialog _AlertDialog;
        private View _View;
        private Activity _Activity;
        private IDroidViewLifecycleManager _LifecycleManager;
        private ICommand _CancelCommand;
        private string _TitleText;
        private string _ProgressBarText;

        public DroidBusyModal(Activity activity, IDroidViewLifecycleManager lifecycleManager)
        {
            _Activity = activity;
            _LifecycleManager = lifecycleManager;
            // Subscribed before the dialog is built, so a Destroyed event for this activity is not
            // missed; Dispose removes the handler again.
            _LifecycleManager.LifetimeChanged += LifecycleManager_LifetimeChanged;
            // Built on the main thread; the setters below are queued after it, so they find the views.
            this.InvokeOnMainThread(() =>
            {
                _View = _Activity.LayoutInflater.Inflate(Resource.Layout.WorkInProgressScreenLayout, null);
                // The click handler is wired once here and reads the command only when clicked, so
                // CancelCommand may be set or replaced later.
                _View.FindViewById<Button>(Resource.Id.WorkInProgressCancelButton).Click += cancelButton_Click;
                _AlertDialog = new AlertDialog.Builder(_Activity).Create();
                // Only the cancel command closes it, not Back or outside taps.
                _AlertDialog.SetCancelable(false);
                _AlertDialog.SetView(_View);
            });
        }

        void LifecycleManager_LifetimeChanged(object sender, ViewLifetimeEventArgs e)
        {
            // The manager raises events for every activity, so events from other activities and
            // any step other than Destroyed are ignored.
            if (e.Activity == _Activity && e.LifecycleEvent == LifecycleEventType.Destroyed)
            {
                Dispose();
            }
        }

        void cancelButton_Click(object sender, System.EventArgs e)
        {
            // A null command, or one that cannot run, makes the click do nothing; the modal itself
            // is the command parameter, as in the enabled check.
            if (_CancelCommand != null && _CancelCommand.CanExecute(this))
            {
                _CancelCommand.Execute(this);
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                return _CancelCommand;
            }
            set
            {
                // Stored before the button update is queued, so the getter returns the new command
                // at once.
                _CancelCommand = value;
                // A command that cannot run leaves the cancel button disabled.
                this.InvokeOnMainThread(() => { _View.FindViewById<Button>(Resource.Id.WorkInProgressCancelButton).Enabled = value != null && value.CanExecute(this); });
            }
        }

        public string TitleText
        {
            get
            {
                return _TitleText;
            }
            set
            {
                _TitleText = value;
                this.InvokeOnMainThread(() => { _View.FindViewById<TextView>(Resource.Id.WorkInProgressTitleTextView).Text = value; });
            }
        }

        public string ProgressBarText
        {
            get
            {
                return _ProgressBarText;
            }
            set
            {
                _ProgressBarText = value;
                this.InvokeOnMainThread(() => { _View.FindViewById<TextView>(Resource.Id.WorkInProgressProgressTextView).Text = value; });
            }
        }

        public void SetProgressBarVisible(bool isVisible)
        {
            // Gone rather than Invisible, so the hidden bar takes no space in the layout.
            this.InvokeOnMainThread(() => { _View.FindViewById<ProgressBar>(Resource.Id.WorkInProgressProgressBar).Visibility = isVisible ? ViewStates.Visible : ViewStates.Gone; });
        }

        public void SetProgress(int percentComplete)
        {
            // The number goes to the bar as it is; how full a value such as 40 looks depends on
            // the bar's maximum set in the layout.
            this.InvokeOnMainThread(() => { _View.FindViewById<ProgressBar>(Resource.Id.WorkInProgressProgressBar).Progress = percentComplete; });
        }

        public void Show()
        {
            this.InvokeOnMainThread(() => { _AlertDialog.Show(); });
        }

        public void Close()
        {
            this.InvokeOnMainThread(() => { _AlertDialog.Dismiss(); });
        }

        public void Dispose()
        {
            _LifecycleManager.LifetimeChanged -= LifecycleManager_LifetimeChanged;
            // Close queues the dismissal on the main thread; with the handler already removed, a
            // later Destroyed event no longer reaches this modal.
            Close();
        }
    }
}
