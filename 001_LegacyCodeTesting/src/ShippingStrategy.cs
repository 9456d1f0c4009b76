/*
 * Static cost functions whose results ignore their arguments: destination 14, time 12, urgency 1.
 */
using System;

namespace LegacyCodeTesting {
	public static class ShippingStrategy {

		public static int DestCost(Address address) {
			return 14;
		}

		public static int TimeCost(DateTime shipDate, DateTime now) {
			return 12;
		}

		public static int UrgencyCost(ShippingUrgency urg) {
			return 1;
		}
	}
}
