/*
 * Describes one option of a survey item, stored in SQLite by Id with its required text and active
 * flag, while its position and palette exist only in memory and in serialized copies.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
using SQLite;
using Reach.ElvoVia.Contracts.Repos;
using Android.Runtime;

namespace Reach.ElvoVia.Data
{
	[DataContract]
	[Preserve(AllMembers = true)]
    public class SurveyItemOption : IModelObject, IDeviceModelObject
    {
        [PrimaryKey]
		[DataMember]
        public int Id { get; set; }

		/// <summary>
		/// This alias of Id is kept out of the table.
		/// </summary>
		[DataMember]
        [Ignore]
        public int SurveyItemOptionId
        {
            get { return Id; }
            set { Id = value; }
        }

		/// <summary>
		/// Position is not persisted here; stored positions live in SurveyItemOptionSetMap rows,
		/// one for each set the option belongs to.
		/// </summary>
		[DataMember]
        [Ignore]
        public int Position { get; set; }

		[DataMember]
        [NotNull]
        public string VariantText { get; set; }

        [NotNull]
		[DataMember]
        public bool IsActive { get; set; }

		/// <summary>
		/// [Ignore] means an option loaded from SQLite has a null palette until the palette is
		/// assigned.
		/// </summary>
		[DataMember]
        [Ignore]
        public OptionPalette OptionPaletteCe { get; set; }

        public SurveyItemOption() { }
    }
}
