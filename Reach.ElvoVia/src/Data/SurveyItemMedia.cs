/*
 * Adds an auto-increment key, a stored file name and a creation time to SurveyItemMediaBase, and
 * overrides the media type property.
 */
using System;
using Reach.ElvoVia.Contracts.Repos;
using SQLite;
using System.Runtime.Serialization;
using Android.Runtime;

namespace Reach.ElvoVia.Data
{
	[DataContract]
	[Preserve(AllMembers = true)]
    public class SurveyItemMedia : SurveyItemMediaBase, IModelObject, IDeviceModelObject
    {
        [PrimaryKey]
        [AutoIncrement]
		[DataMember]
        public int Id { get; set; }

		/// <summary>
		/// FileName is stored on its own and does not depend on GetFileName, which builds its name
		/// from FileGuid.
		/// </summary>
		[DataMember]
        public string FileName { get; set; }

        [DataMember]
        public DateTime CreatedDateTime { get; set; }

        /// <summary>
        /// This override is an auto-property with its own backing field, so the base implementation
        /// is not used for this type.
        /// </summary>
        [DataMember]
        public override int SurveyItemMediaTypeId { get; set; }
    }
}
