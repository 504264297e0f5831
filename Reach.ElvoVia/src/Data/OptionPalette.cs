/*
 * The stored form of an option palette entry: it inherits the serialized option fields and adds a
 * local Id, which is auto-incremented and also serialized.
 */
using Android.Runtime;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using Reach.ElvoVia.Contracts.Repos;
using SQLite;

namespace Reach.ElvoVia.Data
{
    [DataContract]
    [Preserve(AllMembers=true)]
    public class OptionPalette : OptionPaletteBase, IModelObject, IDeviceModelObject
    {
        [DataMember]
        [PrimaryKey]
        [AutoIncrement]
        public int Id { get; set; }
    }
}
