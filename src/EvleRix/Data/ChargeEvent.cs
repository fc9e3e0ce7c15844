/*
 * Payment event adding order, item, amount, currency and payment type fields to the common event
 * data.
 */
using UnityEngine;
using System.Text;

namespace EvleRix.Data
{
	public class ChargeEvent : CommonEvent
	{
		public string orderid;//请求订单号
		public string iapid;//苹果平台的购买品ID
		public double amount;//支付金额
		public string currency_type;//货币类型
		public string payment_type;//支付类型

		public ChargeEvent() {
		}

		public override bool Equals( object obj) {

			// Returns false for every argument, including the same instance.
			return false;
		}

		public override int GetHashCode ()
		{
			StringBuilder sb = new StringBuilder ();
			sb.Append (orderid);
			sb.Append (iapid);
			sb.Append (amount);
			sb.Append (timestamp);

			return sb.ToString ().GetHashCode ();
		}
	}

}
