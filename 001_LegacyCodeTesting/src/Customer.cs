/*
 * Maps customers and their addresses to SQL Server through Entity Framework Core; addresses load
 * via each customer's Addresses collection, linked by Address.CustomerId.
 */
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore;

namespace LegacyCodeTesting {

	public class Customer {
		public int CustomerId { get; set; }
		public string FullName { get; set; }
		public virtual ICollection<Address> Addresses { get; set; }
	}

	public class Address {
		public int AddressId { get; set; }
		public int CustomerId { get; set; }
		public string AddressType { get; set; }
		public string City { get; set; }
		public string Country { get; set; }
	}

	public class CustomerContext : DbContext {
		protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder) {
			// Every context instance connects to the same local database using Windows
			// authentication.
			optionsBuilder.UseSqlServer("Data Source=.;Initial Catalog=Customers;Integrated Security=True");
		}

		public DbSet<Customer> Customers { get; set; }
	}
}
