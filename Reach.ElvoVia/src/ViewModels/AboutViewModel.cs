/*
 * Builds the read-only texts of an about screen. The constructor looks up three localised
 * patterns, fills each with one value from the app version info or the given server, and stores
 * the results in properties that notify bound views. Each setter raises PropertyChanged only when
 * the new value differs from the old one.
 */
using Reach.ElvoVia.Contracts;
using Reach.ElvoVia.Contracts.Repos;
using System.Globalization;
using Reach.ElvoVia.Data;

namespace Reach.ElvoVia.ViewModels
{
    public class AboutViewModel : BaseViewModel
    {
        #region Property: VersionNumberFormatString
        private string _VersionNumberFormatString;
        /// <summary>
        /// Holds finished display text rather than a pattern, because the constructor stores the
        /// result of string.Format here.
        /// </summary>
        public string VersionNumberFormatString
        {
            set
            {
                bool hasValueChanged = _VersionNumberFormatString != value;
                _VersionNumberFormatString = value;
                if (hasValueChanged)
                {
                    this.RaisePropertyChanged(() => VersionNumberFormatString);
                }
            }
            get
            {
                return _VersionNumberFormatString;
            }
        }
        #endregion

        #region Property: VersionNameFormatString
        private string _VersionNameFormatString;
        public string VersionNameFormatString
        {
            set
            {
                var hasValueChanged = _VersionNameFormatString != value;
                _VersionNameFormatString = value;
                if (hasValueChanged)
                {
                    this.RaisePropertyChanged(() => VersionNameFormatString);
                }
            }
            get
            {
                return _VersionNameFormatString;
            }
        }
        #endregion

        #region Property: Server
        private Server _Server;
        public Server Server
        {
            set
            {
                var hasValueChanged = _Server != value;
                _Server = value;
                if (hasValueChanged)
                {
                    this.RaisePropertyChanged(() => Server);
                }
            }
            get
            {
                return _Server;
            }
        }
        #endregion

        #region Property: ServerNameLabelText
        private string _ServerNameLabelText;
        public string ServerNameLabelText
        {
            set
            {
                var hasValueChanged = _ServerNameLabelText != value;
                _ServerNameLabelText = value;
                if (hasValueChanged)
                {
                    this.RaisePropertyChanged(() => ServerNameLabelText);
                }
            }
            get
            {
                return _ServerNameLabelText;
            }
        }
        #endregion

        /// <summary>
        /// Each text is built the same way: fetch the pattern by key, substitute one value, then
        /// assign it through the setter. string.Format throws a FormatException if a pattern uses
        /// an index above {0}, since only one argument is passed.
        /// </summary>
        public AboutViewModel(ViewModelContext context, Server server, IAppVersionInfo appVersionInfo) : base(context)
        {
            this.Server = server;

            var vFormat = GetLocalisedString("VersionNumberFormatString");
            // The number is turned into text with the invariant culture first. For a pattern such
            // as "Version {0}", the number therefore reads the same on every device culture, and
            // only the surrounding words are localised.
            vFormat = string.Format(vFormat, appVersionInfo.VersionNumber.ToString(CultureInfo.InvariantCulture));
            VersionNumberFormatString = vFormat;

            var vnFormat = GetLocalisedString("VersionNameFormatString");
            vnFormat = string.Format(vnFormat, appVersionInfo.VersionName);
            VersionNameFormatString = vnFormat;

            var serverString = GetLocalisedString("ServerNameFormatString");
            // The server must not be null because its Name is read here. A null Name formats as an
            // empty string.
            serverString = string.Format(serverString, server.Name);
            ServerNameLabelText = serverString;


        }
    }
}
