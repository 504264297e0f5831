/*
 * Adds a hidden, clickable notice strip to the top of a given layout and fills it with the
 * logged-in user's notifications from the notification data store. DisplayUserNotifications
 * fetches and joins the notification texts and shows the strip only when there is text. That fetch
 * also caches the list the click handler reads. Tapping the strip opens one alert per
 * notification, and acknowledging one deletes it and refreshes the strip.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Cirrious.CrossCore;
using Reach.ElvoVia.Android.Styles;
using Reach.ElvoVia.Contracts;
using Reach.ElvoVia.Contracts.Repos;
using Reach.ElvoVia.Data;
using Notification = Reach.ElvoVia.Data.Notification;

namespace Reach.ElvoVia.Android
{
    public class NotificationsBar
    {
        private TextView NotificationsBarTextView { get; set; }
        private readonly LinearLayout _baseLinearLayout;
        private readonly Context _context;

        /// <summary>
        /// Both services are resolved from the Mvx container on each access instead of being held.
        /// </summary>
        private IApplication Application => Mvx.Resolve<IApplication>();
        private INotificationData NotificationData => Mvx.Resolve<INotificationData>();

        /// <summary>
        /// Null until GetUserNotificationsText fetches. The strip becomes visible, and therefore
        /// clickable, only after a fetch that yields text.
        /// </summary>
        private IList<Notification> UserNotifications { get; set; } 
        public NotificationsBar(LinearLayout baseLinearLayout, Context context)
        {
            _baseLinearLayout = baseLinearLayout;
            _context = context;
            CreateNotificationsBar();
        }

        public void CreateNotificationsBar()
        {
            var layoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);

            NotificationsBarTextView = new TextView(_context)
            {
                LayoutParameters = layoutParameters,
            };
            StyleHelper.SetStyle(NotificationsBarTextView, _context, 20);
            NotificationsBarTextView.SetBackgroundResource(Resource.Drawable.background_border_rounded_yellow);
            StyleHelper.SetToScrollIfTooMuchText(NotificationsBarTextView, 0);
            NotificationsBarTextView.Visibility = ViewStates.Gone;
            NotificationsBarTextView.Click += NotificationsBarClick;
            // Index 0 places the strip before any existing children of the layout.
            _baseLinearLayout.AddView(NotificationsBarTextView, 0);
        }

        /// <summary>
        /// Opens an alert for every notification that has text, all at once, so several can be
        /// stacked. Each Acknowledge button captures its own notification.
        /// </summary>
        private void NotificationsBarClick(object sender, EventArgs args)
        {

            foreach (var notification in UserNotifications)
            {
                if (!string.IsNullOrEmpty(notification.NotificationText))
                {
                    var alert = new AlertDialog.Builder(_context);
                    alert.SetCancelable(false);
                    var currentMessage = notification.NotificationText;
                    if (notification.SentOn.HasValue)
                    {
                        // Unlike the strip text, the alert labels the time with the sent-on
                        // resource string.
                        currentMessage += string.Format(" ({0}: {1})", _context.Resources.GetString(Resource.String.user_notifications_sent_on), notification.SentOn);
                    }


                    alert.SetMessage(currentMessage);
                    alert.SetPositiveButton(_context.Resources.GetString(Resource.String.user_notifications_acknowledge), delegate(object senderObject, DialogClickEventArgs eventArgs) {
                        AcknowledgeNotificationClick(notification);
                    });
                    alert.SetNegativeButton(_context.Resources.GetString(Resource.String.button_text_alert_close), delegate { return; });
                    alert.Show();
                }
            }
        }


        /// <summary>
        /// Hides the strip first, so it stays hidden when there is no text. Does nothing if the
        /// strip was never created.
        /// </summary>
        public void DisplayUserNotifications()
        {
            if (NotificationsBarTextView != null)
            {
                NotificationsBarTextView.Visibility = ViewStates.Gone;
                var notificationsText = GetUserNotificationsText();
                if (!string.IsNullOrEmpty(notificationsText))
                {
                    NotificationsBarTextView.Visibility = ViewStates.Visible;
                    NotificationsBarTextView.Text = notificationsText;
                }
            }
        }

        private string GetUserNotificationsText()
        {
            // Without a logged-in user who is flagged as having notifications, no fetch is made
            // and UserNotifications keeps its previous value.
            if (Application.CurrentUser == null || !Application.CurrentUser.IsLoggedIn || !Application.CurrentUser.HasNotifications)
            {
                return string.Empty;
            }

            UserNotifications = NotificationData.GetNotificationsForUser(Application.CurrentUser.UserId);

            var returnString = string.Empty;
            // For example, notification "A" with a sent time and notification "B" without one give
            // "A (time)  B". Entries with empty text are skipped.
            foreach (var notification in UserNotifications)
            {
                if (!string.IsNullOrEmpty(notification.NotificationText))
                {
                    var currentMessage = notification.NotificationText;
                    if (notification.SentOn.HasValue)
                    {
                        currentMessage += string.Format(" ({0})", notification.SentOn);
                    }

                    if (string.IsNullOrEmpty(returnString))
                    {
                        returnString = currentMessage;
                    }
                    else
                    {
                        returnString += "  " + currentMessage;
                    }
                }
            }

            // The flag is cleared only when the fetched list is empty, so later calls skip the
            // fetch until something sets the flag again.
            if (!UserNotifications.Any())
            {
                Application.CurrentUser.HasNotifications = false;
            }

            return returnString;
        }

        /// <summary>
        /// Deletes the notification by Id and redraws the strip, which fetches the list again.
        /// </summary>
        private void AcknowledgeNotificationClick(Notification notification)
        {
            DeleteUserNotification(notification);
            DisplayUserNotifications();
        }

        private void DeleteUserNotification(Notification notification)
        {
            NotificationData.Delete(notification.Id);
        } 
    }
}
