/*
 * Holds a question's text and numeric survey item type, and reads a display name for that type
 * through EnumerationHelper.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Reach.ElvoVia.Enums;

namespace Reach.ElvoVia.Data
{
    [Android.Runtime.Preserve(AllMembers = true), DataContract]
    public class QuestionPaletteBase
    {
        public QuestionPaletteBase()
        {
            // Starts as an empty string, so reads return non-null until a caller assigns null.
            QuestionText = string.Empty;
        }

        #region Data Members

        [DataMember]
        public string QuestionText { get; set; }

        private int _surveyItemTypeId;

        [DataMember]
        public int SurveyItemTypeId
        {
            get { return _surveyItemTypeId; }
            set { _surveyItemTypeId = value; }
        }

        [XmlIgnore]
        public string QuestionTypeName
        {
            // Casts the stored id to SurveyItemType on each read. It is XmlIgnore and has no
            // DataMember, so neither the XML nor the data-contract serializer writes it.
            get { return EnumerationHelper.StringValue((SurveyItemType)_surveyItemTypeId); }
        }

        #endregion
    }
}
