/*
 * Pairs a sync status code with an optional payload. Success is true only when the code's integer
 * value is above zero.
 */
using Reach.ElvoVia.Enums;

namespace Reach.ElvoVia.Sync
{
	public class SyncResultData<T>
	{
		public SyncResultData(SyncCodes code)
		{
			Data = default(T);
			Code = code;
		}
		public SyncResultData(SyncCodes code, T data)
		{
			Data = data;
			Code = code;
		}

		public T Data { get; set; }
		public SyncCodes Code { get; set; }

		public bool Success { get { return (int)this.Code > 0; } }
	}
}
