// Stand-in for RestSharp.Portable 2.x: JSON (de)serialiser over Newtonsoft.Json; Reach.ElvoVia's Sync/ReachJsonNetSerializer.cs overrides ConfigureSerializer.
using System.IO;

namespace RestSharp.Portable.Serializers
{
    public class JsonSerializer : ISerializer
    {
        private Newtonsoft.Json.JsonSerializer _Serializer;

        private Newtonsoft.Json.JsonSerializer Serializer
        {
            get
            {
                if (_Serializer == null)
                {
                    var serializer = new Newtonsoft.Json.JsonSerializer();
                    ConfigureSerializer(serializer);
                    _Serializer = serializer;
                }
                return _Serializer;
            }
        }

        /// <summary>Hook to change the settings; Newtonsoft's defaults are kept here.</summary>
        protected virtual void ConfigureSerializer(Newtonsoft.Json.JsonSerializer serializer)
        {
        }

        public string Serialize(object obj)
        {
            var writer = new StringWriter();
            Serializer.Serialize(writer, obj);
            return writer.ToString();
        }

        public T Deserialize<T>(string text)
        {
            using (var reader = new StringReader(text))
            {
                return (T)Serializer.Deserialize(reader, typeof(T));
            }
        }
    }
}
