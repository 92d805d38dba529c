/*
 * Holds one grid row together with the data element shown in it, both set at construction.
 */
using System.Windows.Forms;

namespace BelteRel
{
	public class DataElementLinkedRow
	{
		public DataGridViewRow Row = null;
		public DataElement Element = null;

		public DataElementLinkedRow(DataGridViewRow Row, DataElement Element)
		{
			this.Row = Row;
			this.Element = Element;
		}
	}
}
