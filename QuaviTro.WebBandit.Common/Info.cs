namespace QuaviTro.WebBandit.Common
{
    /// <summary>
    /// The company and product lines that the programs print. Each is a format string: {0} takes the
    /// year in CompanyInfo and the assembly version in ProductInfo.
    /// </summary>
    public static class Info
    {
        public const string CompanyInfo = "QuaviTro (c) {0}";

        public const string ProductInfo = "Web Miner Admin Service {0}";
    }
}
