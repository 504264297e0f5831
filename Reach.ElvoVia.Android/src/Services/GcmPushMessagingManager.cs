using System;
using System.Collections.Generic;
using System.Linq;
using Gcm.Client;
using Newtonsoft.Json;
using Reach.ElvoVia.Contracts;
using Reach.ElvoVia.Contracts.PushMessaging;
using Reach.ElvoVia.Data;

namespace Reach.ElvoVia.Android.Services
{
    /// <summary>
    /// Push messages through Google Cloud Messaging: registers the app with the sender id of the
    /// application settings and turns each incoming message into a PushMessage. The message's
    /// "name" field is its PushMessageName; its other fields are the message's properties.
    /// </summary>
    public class GcmPushMessagingManager : IPushMessagingManager
    {
        private readonly MainApp _App;
        private Action<PushMessage> _HandleMessageCallback;

        public GcmPushMessagingManager(MainApp app)
        {
            _App = app;
        }

        public void EnsureDeviceRegistered(Action<PushMessagingRegistrationInfo> handleInfoCallback, Action<PushMessage> handleMessageCallback)
        {
            _HandleMessageCallback = handleMessageCallback;
            var registrationId = GcmClient.Register(_App.PackageName, ApplicationSettings.Current.GcmSenderId);
            handleInfoCallback(new PushMessagingRegistrationInfo { GcmRegistrationId = registrationId });
            StartReceivingMessages();
        }

        public void StopReceivingMessages()
        {
            GcmClient.SetReceiver(_App.PackageName, null);
        }

        public void StartReceivingMessages()
        {
            GcmClient.SetReceiver(_App.PackageName, OnMessage);
        }

        private void OnMessage(IDictionary<string, string> data)
        {
            string name;
            data.TryGetValue("name", out name);
            // Messages of an unknown name are ignored.
            var message = new PushMessage[] { new UserAlertPushMessage(), new UpdateAvailableMessage() }.FirstOrDefault(m => m.Name.ToString() == name);
            var handleMessageCallback = _HandleMessageCallback;
            if (message == null || handleMessageCallback == null)
                return;

            JsonConvert.PopulateObject(JsonConvert.SerializeObject(data), message);
            handleMessageCallback(message);
        }
    }
}
