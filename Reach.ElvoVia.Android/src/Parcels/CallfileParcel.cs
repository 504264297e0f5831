/*
 * Carries a campaign id and name, a callfile id and a period name across Android intent and bundle
 * boundaries by flattening them into a Parcel. WriteToParcel writes the four fields and the Parcel
 * constructor reads them back, so both must keep the same order. Android finds the exported
 * CREATOR field to rebuild instances through the shared generic creator.
 */
using System;
using Android.OS;
using Java.Interop;

namespace Reach.ElvoVia.Android.Parcels
{
    public class CallfileParcel : Java.Lang.Object, IParcelable
    {
        public int CampaignId { get; set; }

        public string CampaignName { get; set; }

        public int CallfileId { get; set; }

        public string PeriodName { get; set; }

        public CallfileParcel()
        {
        }

        /// <summary>
        /// Reads in exactly the order WriteToParcel writes: int, string, int, string. Reordering
        /// either side would shift every later value.
        /// </summary>
        public CallfileParcel(Parcel parcel)
        {
            CampaignId = parcel.ReadInt();
            CampaignName = parcel.ReadString();
            CallfileId = parcel.ReadInt();
            PeriodName = parcel.ReadString();
        }

        [ExportField("CREATOR")]
        public static GenericParcelableCreator<CallfileParcel> GetCreator()
        {
            return Creator;
        }

        private static readonly GenericParcelableCreator<CallfileParcel> Creator = new GenericParcelableCreator<CallfileParcel>((parcel => new CallfileParcel(parcel)));

        public void WriteToParcel(Parcel dest, ParcelableWriteFlags flags)
        {
            dest.WriteInt(CampaignId);
            dest.WriteString(CampaignName);
            dest.WriteInt(CallfileId);
            dest.WriteString(PeriodName);
        }

        public int DescribeContents()
        {
            return 0;
        }
    }
}
