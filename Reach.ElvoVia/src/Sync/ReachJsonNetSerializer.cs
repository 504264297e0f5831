/*
 * Adjusts the JSON serializer used for REST calls after the base setup runs. Unknown JSON members
 * are ignored, null and default values are written out, and dates use the Microsoft
 * "\/Date(ticks)\/" format.
 */
using Newtonsoft.Json;
using RestSharp.Portable.Serializers;

namespace Reach.ElvoVia.Sync
{
    public class ReachJsonNetSerializer : RestSharp.Portable.Serializers.JsonSerializer
    {
        protected override void ConfigureSerializer(Newtonsoft.Json.JsonSerializer serializer)
        {
            base.ConfigureSerializer(serializer);

            serializer.MissingMemberHandling = MissingMemberHandling.Ignore;
            serializer.NullValueHandling = NullValueHandling.Include;
            serializer.DefaultValueHandling = DefaultValueHandling.Include;
            serializer.DateFormatHandling = DateFormatHandling.MicrosoftDateFormat;
        }
    }
}
