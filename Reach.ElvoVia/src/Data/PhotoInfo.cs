/*
 * Holds one photo's ids, image id, file path and sequence as public fields, all set by the
 * constructor; SubjectId may be null.
 */
namespace Reach.ElvoVia.Data
{
    public class PhotoInfo
    {
        public int Id;
        public int? SubjectId;
        public string ImageId;
        public string Path;
        public int Sequence;

        public PhotoInfo(string imageId, int sequence, int id, int? subjectId, string path)
        {
            ImageId = imageId;
            Sequence = sequence;
            Id = id;
            SubjectId = subjectId;
            Path = path;
        }
    }
}
