/*
 * Unit tests for ShippingCostCalculator.CalcShipping that use JustMock to stub an instance method,
 * an extension method, a static method and DateTime.Now, and to swap the CustomerContext.Customers
 * set for an in-memory list. CalcShippingTest and CalcShippingWithoutShippingAddressTest both pass
 * a product whose CustId is 1 and a fake customer with CustomerId 1. The first expects a fixed
 * price. The second expects InvalidOperationException when that customer's only address has type
 * "B". CustomerContextModelTest checks the entity model link between Customer.Addresses and
 * Address.CustomerId.
 */
using System;
using Telerik.JustMock;
using Telerik.JustMock.Helpers;
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace LegacyCodeTesting.JustMock
{
    /// <summary>
    ///This is a test class for ShippingCostCalculatorTest and is intended
    ///to contain all ShippingCostCalculatorTest Unit Tests
    ///</summary>
    [TestClass()]
    public class ShippingCostCalculatorTest
    {

        private TestContext testContextInstance;

        /// <summary>
        ///Gets or sets the test context which provides
        ///information about and functionality for the current test run.
        ///</summary>
        public TestContext TestContext
        {
            get
            {
                return testContextInstance;
            }
            set
            {
                testContextInstance = value;
            }
        }

        /// <summary>
        ///A test for CalcShipping
        ///</summary>
        [TestMethod()]
        public void CalcShippingTest()
        {
            ShippingCostCalculator target = new ShippingCostCalculator();

            DateTime shippingDue = DateTime.Parse("2021/01/01");

            Product prod = new Product();
            prod.CustId = 1;

            // Each arrangement fixes a return value, so the expected 1200m follows only from these
            // stubs, the quantity 200 and the dummy customers; changing any of them changes the
            // expected result.
            Mock.Arrange(() => prod.ProdCost()).Returns(1);
            Mock.Arrange(() => ShippingExtensions.UrgencyCost(prod, ShippingUrgency.Normal)).Returns(2);
            // NonMocked lets ShippingStrategy's static constructor still run while only DestCost
            // is replaced.
            Mock.SetupStatic(typeof(ShippingStrategy), StaticConstructor.NonMocked);
            Mock.Arrange(() => ShippingStrategy.DestCost(Arg.IsAny<Address>())).Returns(3);
            // Pins the clock so the test gives the same result on every run.
            Mock.Arrange(() => DateTime.Now).Returns(DateTime.Parse("1953/05/31"));
            CustomerContext mockedEntities = new CustomerContext();
            // IgnoreInstance applies the arrangement to every CustomerContext instance, not only
            // mockedEntities, so a context created inside CalcShipping also gets the dummy list.
            Mock.Arrange(() => mockedEntities.Customers)
                .IgnoreInstance()
                .ReturnsCollection(GetDummyCustomers());

            decimal actual = target.CalcShipping(prod, 200, ShippingUrgency.Normal, shippingDue);
            Assert.AreEqual(1200m, actual);
        }

        /// <summary>
        ///A customer with no shipping ("S") address is not priced
        ///</summary>
        [TestMethod()]
        public void CalcShippingWithoutShippingAddressTest()
        {
            CustomerContext mockedEntities = new CustomerContext();
            // The one customer matches CustId 1, but its only address has type "B", not "S".
            Mock.Arrange(() => mockedEntities.Customers)
                .IgnoreInstance()
                .ReturnsCollection(new List<Customer>
                {
                    new Customer { CustomerId = 1, Addresses = new List<Address> { new Address { AddressType = "B" } } }
                });

            Product prod = new Product { CustId = 1 };
            // ThrowsExactly fails if no exception is thrown or if the exception is a derived type.
            Assert.ThrowsExactly<InvalidOperationException>(
                () => new ShippingCostCalculator().CalcShipping(prod, 1, ShippingUrgency.Normal, DateTime.Now));
        }

        /// <summary>
        ///The query in CalcShipping rests on this model: Customer.Addresses through Address.CustomerId
        ///</summary>
        [TestMethod()]
        public void CustomerContextModelTest()
        {
            // FindEntityType and FindNavigation return null for unconfigured types or members, in
            // which case the asserts below throw instead of failing cleanly.
            var addresses = new CustomerContext().Model.FindEntityType(typeof(Customer)).FindNavigation(nameof(Customer.Addresses));

            Assert.AreEqual(typeof(Address), addresses.TargetEntityType.ClrType);
            // Only the first foreign key property is checked.
            Assert.AreEqual(nameof(Address.CustomerId), addresses.ForeignKey.Properties[0].Name);
        }

        /// <summary>
        /// Supplies the CustomerId 1 customer used by CalcShippingTest, with a single "S" address.
        /// </summary>
        private IList<Customer> GetDummyCustomers()
        {
            var address1 = new Address
            {
                CustomerId = 10,
                AddressType = "S",
                City = "Regina",
                Country = "Canada"
            };
            var addresses = new List<Address> { address1 };
            var firstCustomer = new Customer
            {
                CustomerId = 1,
                FullName = "Jane Sample",
                Addresses = addresses
            };

            return new List<Customer> { firstCustomer };
        }

    }
}
