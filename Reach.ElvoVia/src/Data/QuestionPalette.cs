/*
 * Gives QuestionPaletteBase an auto-incremented SQLite key, so a question's text and type can be
 * stored as a row and serialized as a data contract.
 */
using System.Runtime.Serialization;
using SQLite;
using Reach.ElvoVia.Contracts.Repos;

namespace Reach.ElvoVia.Data
{
    [Android.Runtime.Preserve(AllMembers = true), DataContract]
    public class QuestionPalette : QuestionPaletteBase,IModelObject,IDeviceModelObject
    {
        public QuestionPalette()
        {
        }

        #region IQuestionPalette Members

        [DataMember, PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        #endregion

    }
}
