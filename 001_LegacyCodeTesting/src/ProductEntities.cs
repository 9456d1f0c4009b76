/*
 * Product data, a cost extension and shipping urgency levels; product cost is a fixed 14.
 */
namespace LegacyCodeTesting {
	public sealed class Product {
		public string Id { get; set; }

		public int CustId { get; set; }

		public int ProdCost() {
			return 14;
		}
	}

	public static class ShippingExtensions {
		/// <summary>
		/// Returns 14 whatever the urgency.
		/// </summary>
		public static int UrgencyCost(this Product prod, ShippingUrgency urg) {
			return 14;
		}
	}

	public enum ShippingUrgency {
		High,
		Low,
		Medium,
		Normal,
		Urgent
	}
}
