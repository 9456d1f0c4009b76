using System;
using System.Linq;
using Microsoft.EntityFrameworkCore;

namespace LegacyCodeTesting {

	public class ShippingCostCalculator {
		/// <summary>
		/// Calculates shipping/other costs. Just means for calling shipping related methods, not the main focus of the method. 
		/// </summary>
		/// <param name="prod">The product being calculated</param>
		/// <param name="qty">The quantity of items</param>
		/// <param name="urg">The urgency of the shipping</param>
		/// <returns>Returns the total cost incurred by the order. </returns>
		public decimal CalcShipping(Product prod, int qty, ShippingUrgency urg, DateTime ShipDate) {

			// First throws when no customer matches prod.CustId.
			Customer customer = (from cust in CustEntities.Customers
						  .Include(c => c.Addresses)
						  where cust.CustomerId == prod.CustId
						  select cust).First();

			int urgCost = prod.UrgencyCost(urg);
			// First throws unless the customer has an address whose AddressType is "S".
			int shippingCost = ShippingStrategy.DestCost(customer.Addresses.First(a => a.AddressType == "S"));
			int timeCost = ShippingStrategy.TimeCost(ShipDate, DateTime.Now);
			int prodCost = prod.ProdCost();

			// With the fixed values, (14 + 14 + 12 + 14) * 2 = 108.
			return (decimal)(urgCost + shippingCost + timeCost + prodCost) * qty;
		}

		/// <summary>
		/// One context per calculator, created with the instance and never disposed here.
		/// </summary>
		private CustomerContext CustEntities = new CustomerContext();
	}
}
