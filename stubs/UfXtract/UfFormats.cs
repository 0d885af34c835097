// Stand-in for the UfXtract microformats parser, which no registry serves: only the members this tree calls, written from its callers.
namespace UfXtract
{
    /// <summary>
    /// One describer for each format the miner offers.
    /// </summary>
    public static class UfFormats
    {
        private static readonly string[] XfnValues =
        {
            "contact", "acquaintance", "friend", "met", "co-worker", "colleague", "co-resident", "neighbor",
            "child", "parent", "sibling", "spouse", "kin", "muse", "crush", "date", "sweetheart", "me"
        };

        public static UfFormatDescriber HCard() => Class("vcard");
        public static UfFormatDescriber HCalendar() => Class("vevent");
        public static UfFormatDescriber Adr() => Class("adr");
        public static UfFormatDescriber Geo() => Class("geo");
        public static UfFormatDescriber Name() => Class("n");
        public static UfFormatDescriber Org() => Class("org");
        public static UfFormatDescriber Tel() => Class("tel");
        public static UfFormatDescriber Email() => Class("email");
        public static UfFormatDescriber HAtom() => Class("hfeed");
        public static UfFormatDescriber HAtomItem() => Class("hentry");
        public static UfFormatDescriber HNewsItem() => Class("hnews");
        public static UfFormatDescriber HRecipe() => Class("hrecipe");
        public static UfFormatDescriber Ingredient() => Class("ingredient");
        public static UfFormatDescriber Nutrition() => Class("nutrition");
        public static UfFormatDescriber HResume() => Class("hresume");
        public static UfFormatDescriber Competency() => Class("competency");
        public static UfFormatDescriber HReview() => Class("hreview");
        public static UfFormatDescriber RRule() => Class("rrule");
        public static UfFormatDescriber XFolk() => Class("xfolkentry");
        public static UfFormatDescriber TestSuite() => Class("testsuite");
        public static UfFormatDescriber TestFixture() => Class("testfixture");
        public static UfFormatDescriber Test() => Class("test");
        public static UfFormatDescriber Assert() => Class("assert");
        public static UfFormatDescriber Output() => Class("output");
        public static UfFormatDescriber HCardXFN() => new UfFormatDescriber("hcard-xfn", new[] { "vcard" }, XfnValues);
        public static UfFormatDescriber hNewsLicenseItem() => new UfFormatDescriber("hnews-license-item", new[] { "hnews" }, new[] { "item-license" });
        public static UfFormatDescriber Xfn() => Rel("xfn", XfnValues);
        public static UfFormatDescriber Me() => Rel("me");
        public static UfFormatDescriber License() => Rel("license");
        public static UfFormatDescriber ItemLicense() => Rel("item-license");
        public static UfFormatDescriber Tag() => Rel("tag");
        public static UfFormatDescriber NoFollow() => Rel("nofollow");
        public static UfFormatDescriber Bookmark() => Rel("bookmark");
        public static UfFormatDescriber Directory() => Rel("directory");
        public static UfFormatDescriber Enclosure() => Rel("enclosure");
        public static UfFormatDescriber Home() => Rel("home");
        public static UfFormatDescriber Payment() => Rel("payment");
        public static UfFormatDescriber Principles() => Rel("principles");
        public static UfFormatDescriber NextPrevious() => Rel("next-previous", "next", "prev", "previous");
        public static UfFormatDescriber VoteLinks() => Rel("votelinks", "vote-for", "vote-against", "vote-abstain");

        /// <summary>
        /// These describers carry only the root class or rel names and no property tree, unlike
        /// UfXtract, whose describers list each format's properties.
        /// </summary>
        private static UfFormatDescriber Class(string className) => new UfFormatDescriber(className, new[] { className }, null);

        private static UfFormatDescriber Rel(string name, params string[] relValues) =>
            new UfFormatDescriber(name, null, relValues.Length == 0 ? new[] { name } : relValues);
    }
}
