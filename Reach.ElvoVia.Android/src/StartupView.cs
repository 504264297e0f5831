/*
 * Startup view for a StartupViewModel that registers the installed app version and then marks the
 * splash as complete after a fixed delay. When the view model is set, it reads the package info,
 * registers it as the IAppVersionInfo singleton and starts a two-second countdown. When the
 * countdown ends, SplashScreenComplete is set on the view model, and OnDestroy cancels the timer.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;

using Cirrious.CrossCore;

using Reach.ElvoVia.Contracts;
using Reach.ElvoVia.Services;
using Reach.ElvoVia.ViewModels;

namespace Reach.ElvoVia.Android
{
    [Activity(Label = "BelreVan", NoHistory = true, Icon = "@drawable/icon")]
    public class StartupView : BaseView<StartupViewModel>
    {
        /// <summary>
        /// Kept so OnDestroy can cancel a countdown that is still running.
        /// </summary>
        private CountDownTimer _timer;

        protected override void OnViewModelSet()
        {
            this.SetContentView(Resource.Layout.StartupView);
            var info = PackageManager.GetPackageInfo(PackageName, 0);
            // Registered before the timer starts, so the version is available before
            // SplashScreenComplete is set.
            Mvx.RegisterSingleton<IAppVersionInfo>(new AppVersionInfo
                {
                    VersionName = info.VersionName,
                    VersionNumber = info.VersionCode
                });
            _timer = new SplashCountDownTimer(SplashAnimationFinished);
            _timer.Start();
        }

        protected override void OnDestroy()
        {
            // The timer is null if OnViewModelSet never ran.
            _timer?.Cancel();
            base.OnDestroy();
        }

        private void SplashAnimationFinished()
        {
            ViewModel.SplashScreenComplete = true;
        }

        public class SplashCountDownTimer : CountDownTimer
        {
            private readonly System.Action _finished;
            /// <summary>
            /// Runs for 2000 ms with a 2000 ms tick interval, so OnFinish fires about two seconds
            /// after Start.
            /// </summary>
            public SplashCountDownTimer(System.Action finished)
                : base(2000, 2000)
            {
                _finished = finished;
            }

            public override void OnFinish()
            {
                _finished.Invoke();
            }

            public override void OnTick(long millisUntilFinished)
            {
                
            }
        }
    }

}
