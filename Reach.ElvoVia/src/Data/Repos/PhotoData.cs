/*
 * Reads and writes Photo rows keyed by a reference id, which here is a survey item id, and a
 * callfile visit id. GetSurveyPhotos walks a survey's items and loads each item's photos for one
 * visit through GetPhotosByRefIdAndVisitId. It returns them as PhotoInfo lists keyed by survey
 * item id. Insert, Update and Delete write back through the Database inherited from BaseData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Reach.ElvoVia.Contracts.Repos;
using Reach.ElvoVia.Contracts;

namespace Reach.ElvoVia.Data.Repos
{
    /// <summary>
    /// Manages image reference to SurveyItems
    /// </summary>
    public class PhotoData : BaseData
    {
        public static Photo GetPhoto(int id)
        {
            return Database.Get<Photo>(id);
        }

        /// <summary>
        /// Returns a dictionary containing all the SurveyItemIds as Keys and the list of photo infos associated with them
        /// </summary>
        public static Dictionary<int, List<PhotoInfo>> GetSurveyPhotos(Survey survey,int callfileVisitId)
        {
            // Keys are survey item ids. An item with no photos still gets an empty list, so
            // callers can index any item of the survey. Add throws if the collection holds the
            // same SurveyItemId twice.
            var dict = new Dictionary<int, List<PhotoInfo>>();
            foreach (var surveyItem in survey.SurveyItemCollection)
            {
                var photos = GetPhotosByRefIdAndVisitId(surveyItem.SurveyItemId,callfileVisitId);
                var photoInfos = new List<PhotoInfo>();
                // The second PhotoInfo argument is the photo's position within its item's list,
                // taken from the query's Id ordering; three photos get 0, 1 and 2.
                for (int i = 0; i < photos.Count; i++)
                {
                    var photo = photos.ElementAt(i);
                    photoInfos.Add(new PhotoInfo(photo.ImageId, i, photo.Id, photo.SurveyItemSubjectId, photo.LocalPath));
                }

                dict.Add(surveyItem.SurveyItemId, photoInfos);
            }

            return dict;
        }

        public static List<Photo> GetPhotosForCallfileVisit(int callfileVisitId)
        {
            var query = String.Format("SELECT * FROM Photo WHERE CallfileVisitId = {0} ORDER BY Id", callfileVisitId);
            return Database.GetByQueryString<Photo>(query);
        }

        public static List<Photo> GetPhotosByRefIdAndVisitId(int refId,int callfileVisitId)
        {
            // RefId is matched against a survey item id, as GetSurveyPhotos and Delete pass it.
            var query = String.Format("SELECT * FROM Photo WHERE RefId={0} AND CallfileVisitId = {1} ORDER BY Id", refId,callfileVisitId);
            return Database.GetByQueryString<Photo>(query);
        }

        public static int Insert(Photo photo)
        {
            return Database.Insert(photo);
        }

        public static int Update(Photo photo)
        {
            return Database.Save<Photo>(photo);
        }

        /// <summary>
        /// this will delete photos based on survey item id and callfile visit id
        /// </summary>
        internal static int Delete(int surveyItemId, int callfileVisitId)
        {
            // The parameters bind in order: the first ? takes the survey item id for RefId and the
            // second the visit id.
            return Database.Execute("DELETE FROM Photo WHERE RefId=? AND CallfileVisitId = ?",
                surveyItemId,callfileVisitId);
        }
    }
}
