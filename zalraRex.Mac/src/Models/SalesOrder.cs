/*
 * Carries an order's date, total and customer name as settable properties.
 */
using System;

namespace zalraRex.Models
{
    public class SalesOrder
    {
        public DateTime OrderDate { get; set; }
        public double OrderTotal { get; set; }
        public string CustomerName { get; set; }
    }
}
