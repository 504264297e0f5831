/*
 * Registers the device for push messages, routing registration info and incoming messages to
 * separate callbacks, and stops or starts receiving them.
 */
using System;
using Reach.ElvoVia.Contracts.PushMessaging;

namespace Reach.ElvoVia.Contracts
{
    public interface IPushMessagingManager
    {
        void EnsureDeviceRegistered(Action<PushMessagingRegistrationInfo> handleInfoCallback, Action<PushMessage> handleMessageCallback);
        void StopReceivingMessages();
        void StartReceivingMessages();
    }
}
