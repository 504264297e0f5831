/*
 * Groups the shared services that view models use into one object. The constructor fills it once,
 * and the services are read through getter properties. The private setters are not called in this
 * class, so each value stays as it was constructed.
 */
using Reach.ElvoVia.Contracts;
using Reach.ElvoVia.Contracts.Repos;

namespace Reach.ElvoVia.ViewModels
{
    public class ViewModelContext
    {
        private IApplication _Application;
        private IUserData _UserData;
        private IEventLog _EventLog;
        private IModalProvider _ModalProvider;
        /// <summary>
        /// The messenger type is written with its full namespace because that namespace is not
        /// imported at the top of the file.
        /// </summary>
        private Cirrious.MvvmCross.Plugins.Messenger.IMvxMessenger _Messenger;
        private ITextProvider _TextProvider;

        /// <summary>
        /// No argument is checked, so a null service is stored as is. It only fails later, when
        /// someone reads and uses it.
        /// </summary>
        public ViewModelContext(
            IApplication application, 
            IUserData userData,
            IEventLog eventLog, 
            IModalProvider modalProvider,
            Cirrious.MvvmCross.Plugins.Messenger.IMvxMessenger messenger,
            ITextProvider textProvider,
            ISupportTasks supportTasks
        )
        {
            _Application = application;
            _UserData = userData;
            _EventLog = eventLog;
            _ModalProvider = modalProvider;
            _Messenger = messenger;
            _TextProvider = textProvider;
            // SupportTasks is stored in an auto-property instead of a backing field, but it acts
            // the same as the others: it is set once here and read from outside.
            SupportTasks = supportTasks;
        }

        public IApplication Application
        {
            get { return _Application; }
            // Only code inside this class can reassign the service. Other classes can only read
            // it.
            private set { _Application = value; }
        }

        public IUserData UserData
        {
            get { return _UserData; }
            private set { _UserData = value; }
        }

        public IEventLog EventLog
        {
            get { return _EventLog; }
            private set { _EventLog = value; }
        }

        public IModalProvider ModalProvider
        {
            get { return _ModalProvider; }
            private set { _ModalProvider = value; }
        }

        public Cirrious.MvvmCross.Plugins.Messenger.IMvxMessenger Messenger
        {
            get { return _Messenger; }
            private set { _Messenger = value; }
        }

        public ITextProvider TextProvider
        {
            get { return _TextProvider; }
            private set { _TextProvider = value; }
        }

        public ISupportTasks SupportTasks { get; private set; }

    }
}
