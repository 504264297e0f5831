using System;
using SQLite;
using Reach.ElvoVia.Contracts.Repos;

using System.Runtime.Serialization;

namespace Reach.ElvoVia.Data
{
    /// <summary>
    /// Date and time settings for one survey item, linked by SurveyItemId. The Default and
    /// DefaultTo fields offer alternative ways to set the initial value.
    /// </summary>
    [DataContract]
    [Android.Runtime.Preserve(AllMembers = true)]
    public class SurveyItemDateTime : IModelObject, IDeviceModelObject
    {
        /// <summary>
        /// A fixed 1 January 1900 value, usable as an empty date where a non-null DateTime is
        /// needed. It is a public mutable static, so any caller can replace it.
        /// </summary>
        public static DateTime NullDate = new DateTime(1900, 1, 1);

        public SurveyItemDateTime() { }

        [Ignore]
        [DataMember]
        public int SurveyItemDateTimeId
        {
            // Alias of the stored Id under the contract's name.
            get { return this.Id; }
            set { this.Id = value; }
        }

        [NotNull]
        [DataMember]
        public int SurveyItemId { get; set; }

        [DataMember]
        [NotNull]
        public int DateTimeType { get; set; }

        [DataMember]
        public int? DateFormat { get; set; }

        [DataMember]
        public DateTime? DefaultDate { get; set; }

        [DataMember]
        public DateTime? MinDate { get; set; }

        /// <summary>
        /// Gets or sets the max date.
        /// </summary>
        /// <value>The max date.</value>
        [DataMember]
        public DateTime? MaxDate { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [is24 hour].
        /// </summary>
        /// <value><c>true</c> if [is24 hour]; otherwise, <c>false</c>.</value>
        [DataMember]
        public bool? Is24Hour { get; set; }

        /// <summary>
        /// Gets or sets the default time.
        /// </summary>
        /// <value>The default time.</value>
        [DataMember]
        public DateTime? DefaultTime { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is AM.
        /// </summary>
        /// <value><c>true</c> if this instance is AM; otherwise, <c>false</c>.</value>
        [DataMember]
        public bool? IsAM { get; set; }

        [DataMember]
        public bool? DefaultToCurrentDate { get; set; }

        [DataMember]
        public bool? DefaultToCurrentTime { get; set; }

        [DataMember]
        public int? DefaultDay { get; set; }

        [DataMember]
        public int? DefaultDayOfWeek { get; set; }

        [DataMember]
        public int? DefaultMonth { get; set; }

        [DataMember]
        public int? DefaultYear { get; set; }

        [PrimaryKey]
        [DataMember]
        public int Id { get; set; }
    }
}
