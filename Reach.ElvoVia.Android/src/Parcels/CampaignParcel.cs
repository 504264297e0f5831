/*
 * Same pattern as the callfile parcel, reduced to a campaign id and name: WriteToParcel flattens
 * them and the Parcel constructor restores them in the same int-then-string order.
 */
using System;
using Android.OS;
using Java.Interop;

namespace Reach.ElvoVia.Android.Parcels
{
    public class CampaignParcel : Java.Lang.Object, IParcelable
    {
        public int CampaignId { get; set; }

        public string CampaignName { get; set; }

        public CampaignParcel()
        {
        }

        public CampaignParcel(Parcel parcel)
        {
            CampaignId = parcel.ReadInt();
            CampaignName = parcel.ReadString();
        }

        /// <summary>
        /// Exported as the static CREATOR field that Android looks up when unmarshalling; it hands
        /// back the single cached creator instance.
        /// </summary>
        [ExportField("CREATOR")]
        public static GenericParcelableCreator<CampaignParcel> GetCreator()
        {
            return Creator;
        }

        private static readonly GenericParcelableCreator<CampaignParcel> Creator = new GenericParcelableCreator<CampaignParcel>((parcel => new CampaignParcel(parcel)));

        public void WriteToParcel(Parcel dest, ParcelableWriteFlags flags)
        {
            dest.WriteInt(CampaignId);
            dest.WriteString(CampaignName);
        }

        public int DescribeContents()
        {
            return 0;
        }
    }
}
