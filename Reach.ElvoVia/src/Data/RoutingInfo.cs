/*
 * Holds an optional group id and survey item id, each set at construction from a static default.
 */
namespace Reach.ElvoVia.Data
{
    public class RoutingInfo
    {
        #region Ctor

        public RoutingInfo()
        {
            GroupId = DefaultGroupId;
            SurveyItemId = DefaultSurveyItemId;
        }

        #endregion
        
        #region Props

        public int? GroupId { get; set; }

        public int? SurveyItemId { get; set; }
        
        /// <summary>
        /// The defaults are static and mutable and apply program-wide, so changing one affects only
        /// RoutingInfo objects created afterwards.
        /// </summary>
        public static int DefaultGroupId = -1;
        public static int DefaultSurveyItemId = -1;

        #endregion
    }
}
