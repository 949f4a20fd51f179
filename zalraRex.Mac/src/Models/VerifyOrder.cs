/*
 * Holds a paid date, a validity flag and an error message.
 */
using System;

namespace zalraRex.Models
{
    public class VerifyOrder
    {
        public DateTime PaidDate { get; set; }
        public bool isValid { get; set; }
        public string sErrorMessage { get; set; }
    }
}
