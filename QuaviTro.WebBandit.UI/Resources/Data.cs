namespace QuaviTro.WebBandit.UI.Resources
{
    /// <summary>
    /// Fixed texts of the program: the web pages the commands open, and the HTML the galleries
    /// write for each mined item.
    /// </summary>
    public static class Data
    {
        #region Web Pages

        /// <summary>The maker's website, opened by Help.</summary>
        public const string WebsiteUrl = "https://service.example/";

        /// <summary>Where a licence is bought.</summary>
        public const string BuyWebsiteUrl = "https://service.example/buy";

        /// <summary>Where the newest version is downloaded.</summary>
        public const string DownloadWebsiteUrl = "https://service.example/download";

        /// <summary>The quick start guide.</summary>
        public const string QuickStartGuideUrl = "https://service.example/quick-start-guide";

        /// <summary>The support forum.</summary>
        public const string SupportForumUrl = "https://service.example/support";

        #endregion

        #region Gallery Templates

        /// <summary>
        /// One image of the Infinity image gallery; ImageGalleryViewModel fills {Id} (image-0,
        /// image-1, ...), {HrefImageUrl} and {ImageUrl} (the HTML-encoded image address),
        /// {ImageAlt} and {ImageTitle} (empty), and puts it where the theme's index.html holds
        /// {IMAGES-HERE}.
        /// </summary>
        public const string InfinityThemeSubstituteText =
            "<a id=\"{Id}\" href=\"{HrefImageUrl}\" title=\"{ImageTitle}\"><img src=\"{ImageUrl}\" alt=\"{ImageAlt}\" /></a>";

        /// <summary>
        /// One document of the Simple document gallery; DocumentGalleryViewModel fills
        /// {DOCUMENT URL} (the HTML-encoded address), {DOCUMENT NAME} (its file name) and
        /// {IMAGE NAME} (the theme's 48px icon for its extension), and puts it where the theme's
        /// index.html holds {DOCUMENTS-HERE}.
        /// </summary>
        public const string SimpleThemeSubstituteText =
            "<div><a href=\"{DOCUMENT URL}\"><img src=\"{IMAGE NAME}\" alt=\"\" />{DOCUMENT NAME}</a></div>";

        #endregion
    }
}
