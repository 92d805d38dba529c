/*
 * Holds one grid row together with the data element link it stands for, both set at construction.
 */
using System.Windows.Forms;

namespace BelteRel
{
	public class DataLinkedRow
	{
		public DataGridViewRow Row = null;
		public DataElementLink DataLink = null;

		public DataLinkedRow(DataGridViewRow Row, DataElementLink DataLink)
		{
			this.Row = Row;
			this.DataLink = DataLink;
		}
	}
}
