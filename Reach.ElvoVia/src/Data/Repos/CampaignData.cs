/*
 * Stores campaigns and writes each campaign's brief PDF bytes to a file under a given storage
 * folder, using the shared Database and FileSystem. It also lists the distinct company ids found
 * on campaigns.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Reach.ElvoVia.Contracts;
using Reach.ElvoVia.Contracts.Repos;

namespace Reach.ElvoVia.Data.Repos
{
    public class CampaignData : BaseData, ICampaignData
    {
        public Campaign GetCampaign(int id)
        {
            return Database.Get<Campaign>(id);
        }

        /// <summary>
        /// The brief is written on every update. SaveCampaignBriefPdf only writes when the campaign
        /// has a brief name and content.
        /// </summary>
        public int Update(Campaign campaign, string briefStoragePath)
        {
            SaveCampaignBriefPdf(campaign, briefStoragePath);
            return Database.Save(campaign);
        }

        public int Insert(Campaign campaign, string briefStoragePath)
        {
            // A null storage path skips writing the brief file, but the campaign row is still
            // inserted.
            if (briefStoragePath != null)
            {
                SaveCampaignBriefPdf(campaign, briefStoragePath);
            }
            return Database.InsertExisting(campaign);
        }

        public void SaveCampaignBriefPdf(Campaign campaign, string storagePath)
        {
            // The file is written only when there is a brief name that is a bare file name and at
            // least one content byte. In any other case nothing is written and no error is raised.
            if (!string.IsNullOrEmpty(campaign.BriefPDF) && IsPlainFileName(campaign.BriefPDF) && campaign.BriefContent != null && campaign.BriefContent.Count > 0)
            {
                if (!FileSystem.DirectoryExists(storagePath))
                {
                    FileSystem.CreateDirectory(storagePath);
                }

                // For example, storage path "briefs" with BriefPDF "a.pdf" writes to
                // "briefs/a.pdf" on a system that uses forward slashes.
                string fileLocation = Path.Combine(storagePath, campaign.BriefPDF);

                using (var binaryWriter = new BinaryWriter(FileSystem.OpenWrite(fileLocation)))
                {
                    byte[] bytes = campaign.BriefContent.ToArray();
                    binaryWriter.Write(bytes);
                }
            }
        }

        /// <summary>
        /// Rejects ".", "..", names containing characters that are invalid in file names, and names
        /// with a directory part. For "sub/a.pdf", GetFileName gives "a.pdf", which differs from
        /// the input, so the name is rejected.
        /// </summary>
        private static bool IsPlainFileName(string fileName)
        {
            return fileName != "." && fileName != ".."
                && fileName.IndexOfAny(Path.GetInvalidFileNameChars()) < 0
                && Path.GetFileName(fileName) == fileName;
        }

        /// <summary>
        /// Each Campaign row returned carries only CompanyId. The result is null when the query
        /// yields null, otherwise one id per distinct company above 0.
        /// </summary>
        public IList<int> GetCompanyIds()
        {
            const string query = "SELECT DISTINCT CompanyId FROM Campaign WHERE CompanyId > 0";
            var campaigns = Database.GetByQueryString<Campaign>(query);
            IList<int> companyIds = null;
            if (campaigns != null)
            {
                companyIds = campaigns.Select(c => c.CompanyId).ToList();
            }

            return companyIds;
        }
    }
}
