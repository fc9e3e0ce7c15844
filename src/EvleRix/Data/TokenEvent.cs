/*
 * Token-change payload: the CommonEvent fields plus a generated token id, the fixed key "token",
 * two counts, an increase/decrease label, the item name and a 0/1 free flag.
 */
using System.Text;
namespace EvleRix.Data
{
	public class TokenEvent:CommonEvent
	{
		public string tokenid;
		public string key;
		public long quantity;
		public string operate;
		public string alter_key;
		public long alter_quantity;
		public int free;
		public override bool Equals (object obj)
		{

			return false;
		}
		public override int GetHashCode ()
		{

			StringBuilder stringBuilder = new StringBuilder ();
			stringBuilder.Append (key).Append (quantity).Append(timestamp);
			return stringBuilder.GetHashCode ();
		}
	}
}
