/*
 * A data-contract option entry with a palette id, its text and an optional global id;
 * data-contract serializers write only the DataMember members.
 */
using Android.Runtime;
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace Reach.ElvoVia.Data
{
    [Preserve(AllMembers = true)]
    [DataContract]
    public class OptionPaletteBase
    {
        [DataMember]
        public int OptionPaletteId { get; set; }

        [DataMember]
        public string OptionText { get; set; }

        [DataMember]
        public int? OptionPaletteGlobalId { get; set; }
    }
}
