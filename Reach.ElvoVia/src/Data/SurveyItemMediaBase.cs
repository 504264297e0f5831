/*
 * Carries the serializable media fields that SurveyItemMedia inherits and builds a file name from
 * the GUID and the extension.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using SQLite;
using Reach.ElvoVia.Contracts.Repos;
using Android.Runtime;

namespace Reach.ElvoVia.Data
{
	[DataContract]
    [Preserve(AllMembers = true)]
    public class SurveyItemMediaBase : BaseBusinessObject
    {
        [NotNull]
		[DataMember]
        public int SurveyItemMediaId { get; set; }

		[DataMember]
        public Guid FileGuid { get; set; }

		/// <summary>
		/// It is virtual so that SurveyItemMedia can redeclare it.
		/// </summary>
		[DataMember]
        public virtual int SurveyItemMediaTypeId { get; set; }

		[DataMember]
        public string ContentExtension { get; set; }

		[DataMember]
        public int SurveyItemId { get; set; }

        public string GetFileName()
        {
            // Format "d" gives the hyphenated 36-character GUID, so an extension of jpg yields a
            // name like xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx.jpg, and a null extension leaves a
            // trailing dot.
            return string.Format("{0}.{1}", FileGuid.ToString("d"), ContentExtension);
        }
    }
}
