// Stand-in for the Android resource classes of libraries the app was built with (ModernHttpClient, PCLCrypto):
// the app's Resource.UpdateIdValues() copies its own ids into these fields, as Xamarin.Android does.
namespace ModernHttpClient
{
    public partial class Resource
    {
        public partial class String
        {
            public static int library_name;
        }
    }
}

namespace PCLCrypto
{
    public partial class Resource
    {
        public partial class String
        {
            public static int ApplicationName;
            public static int Hello;
        }
    }
}
