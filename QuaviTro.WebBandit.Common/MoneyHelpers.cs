/*
 * GetPercentage returns the fraction taken off, not a percent: 80 discounted to 60 gives 0.25.
 */
namespace QuaviTro.WebBandit.Common
{
    public static class MoneyHelpers
    {
        public static decimal GetPercentage(decimal amount, decimal discountedAmount)
        {
            return 1.0m - discountedAmount/amount; 
        }


    }
}
