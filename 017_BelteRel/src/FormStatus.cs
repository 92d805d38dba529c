using System;

namespace BelteRel
{
	/// <summary>
	/// Holds a form together with the result of an asynchronous BeginInvoke on it.
	/// </summary>
	public class FormStatus
	{
		public KnightForm FormRef;
		public IAsyncResult Status;   /* Stored after invoking BeginInvoke() when HMIAgent disconnects. */

		public FormStatus(KnightForm FormRef, IAsyncResult Status)
		{
			this.FormRef = FormRef;
			this.Status = Status;
		}
	}
}
