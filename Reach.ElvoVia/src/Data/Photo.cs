/*
 * Describes one captured image or signature as a sqlite-net row: the raw bytes in Content with
 * file name and type details, plus ids linking it to a visit, survey item and product control.
 */
using SQLite;
using Reach.ElvoVia.Contracts.Repos;

namespace Reach.ElvoVia.Data
{
    [Android.Runtime.Preserve(AllMembers = true)]
    public class Photo : IModelObject, IDeviceModelObject
    {
        public Photo()
        {
        }

        /// <summary>
        /// NotNull makes sqlite-net create a NOT NULL column, so inserting a photo with a null
        /// ImageId, NameOfFile or Content fails.
        /// </summary>
        [NotNull]
        public string ImageId { get; set; }

        [NotNull]
        public string NameOfFile { get; set; }

        [NotNull]
        public byte[] Content { get; set; }

        public string ContentType { get; set; }

        public string ContentExtension { get; set; }
       
        public int RefId { get; set; }

        public int CallfileVisitId { get; set; }

        public int? SurveyItemSubjectId { get; set; }

        public int SurveyItemOptionId { get; set; }

        public int ProductControlMapId { get; set; }

        public string LocalPath { get; set; }

        public bool IsSignature { get; set; }

        #region IModelObject Members

        /// <summary>
        /// Left at 0 before insert; SQLite assigns the row id on insert.
        /// </summary>
        [AutoIncrement,PrimaryKey]
        public int Id { get; set; }

        #endregion

    }
}
