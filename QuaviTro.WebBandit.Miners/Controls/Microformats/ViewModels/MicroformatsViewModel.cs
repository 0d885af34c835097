/*
 * Holds the choices for the microformats miner: four output-format flags and one flag per
 * microformat type. Each flag is a property that stores its value and raises OnPropertyChanged.
 * The miner reads the output flags to build its converter list and the format flags to build its
 * describer list, so these properties decide what a dig produces. SelectAll and DeselectAll change
 * only the format flags. Clear resets both groups after the base state is cleared. Update copies
 * both groups from another instance of this type. The constructor stores an indented JSON sample
 * of two artifacts in ArtifactJsonFormat.
 */
namespace QuaviTro.WebBandit.Miners.Controls.Microformats.ViewModels
{
    using QuaviTro.WebBandit.Core;
    using QuaviTro.WebBandit.Miners.Controls.Microformats.Models;
    using QuaviTro.WebBandit.Models;
    using Newtonsoft.Json;
    using System.Windows.Input;

    /// <summary>
    /// Derives from MinerViewModel, so Clear and Update run the base versions first and then handle
    /// the flags declared here; a new flag must be added to Clear, Update and, for formats, both
    /// bulk commands to stay in step.
    /// </summary>
    public class MicroformatsViewModel
        : MinerViewModel
    {
        /// <summary>
        /// Output flags: each true flag makes GetConverters add one converter, and Dig renders
        /// every matched format with every converter, so selecting two outputs gives up to twice as
        /// many artifacts per format.
        /// </summary>
        private bool _isJsonOutputSelected;
        private bool _isXmlOutputSelected;
        private bool _isHtmlOutputSelected;
        private bool _isTextOutputSelected;

        /// <summary>
        /// Format flags: each true flag makes GetDescribers add one UfFormats describer. Being bool
        /// fields they start false, so a fresh instance yields no describers and Dig returns
        /// nothing until a flag is set.
        /// </summary>
        private bool _isHCalendarChecked;
        private bool _isHCardChecked;
        private bool _isAdrChecked;
        private bool _isXfnChecked;
        private bool _isLicenseChecked;
        private bool _isHCardXfnChecked;
        private bool _isMeChecked;
        private bool _isNameChecked;
        private bool _isNextPreviousChecked;
        private bool _isNoFollowChecked;
        private bool _isNutritionChecked;
        private bool _isOrgChecked;
        private bool _isHNewsLicenseItemChecked;
        private bool _isTestChecked;
        private bool _isBookmarkChecked;
        private bool _isCompetencyChecked;
        private bool _isDirectoryChecked;
        private bool _isEmailChecked;
        private bool _isHNewsItemChecked;
        private bool _isEnclosureChecked;
        private bool _isGeoChecked;
        private bool _isHAtomItemChecked;
        private bool _isOutputChecked;
        private bool _isPaymentChecked;
        private bool _isPrinciplesChecked;
        private bool _isRRuleChecked;
        private bool _isTextFixtureChecked;
        private bool _isTestSuiteChecked;
        private bool _isHRecipeChecked;
        private bool _isHResumeChecked;
        private bool _isHReviewChecked;
        private bool _isHomeChecked;
        private bool _isIngredientChecked;
        private bool _isItemLicenseChecked;
        private bool _isTagChecked;
        private bool _isTelChecked;
        private bool _isVoteLinksChecked;
        private bool _isXFolksChecked;
        private bool _isAssertChecked;
        private bool _isHAtomChecked;

        /// <summary>
        /// When true, GetConverters adds a UfDataToJson; Dig passes it both the parsed data and the
        /// current describer and appends the returned string to the artifact buffer.
        /// </summary>
        public bool IsJsonOutputSelected
        {
            get { return _isJsonOutputSelected; }
            set
            {
                // The setter stores and notifies on every write, even when the value is unchanged,
                // so bulk resets such as Clear raise one notification per property.
                _isJsonOutputSelected = value;
                OnPropertyChanged(nameof(IsJsonOutputSelected));
            }
        }

        /// <summary>
        /// When true, GetConverters adds a UfDataToXml, placed last in the converter list. It is
        /// the one converter Dig runs through a StringWriter over the artifact buffer instead of
        /// appending a returned string.
        /// </summary>
        public bool IsXmlOutputSelected
        {
            get { return _isXmlOutputSelected; }
            set
            {
                _isXmlOutputSelected = value;
                OnPropertyChanged(nameof(IsXmlOutputSelected));
            }
        }

        /// <summary>
        /// When true, GetConverters adds a UfDataToMachineHtml first in its list, so for each
        /// format the HTML artifact comes before the JSON, text and XML ones.
        /// </summary>
        public bool IsHtmlOutputSelected
        {
            get { return _isHtmlOutputSelected; }
            set
            {
                _isHtmlOutputSelected = value;
                OnPropertyChanged(nameof(IsHtmlOutputSelected));
            }
        }

        /// <summary>
        /// The miner's OnDigStart sets this to true when none of the four output flags is set, so a
        /// dig started that way always has at least the text converter.
        /// </summary>
        public bool IsTextOutputSelected
        {
            get { return _isTextOutputSelected; }
            set
            {
                _isTextOutputSelected = value;
                OnPropertyChanged(nameof(IsTextOutputSelected));
            }
        }

        /// <summary>
        /// Drives UfFormats.HCalendar, the first describer GetDescribers adds, so calendar
        /// artifacts lead the result whenever this flag is set.
        /// </summary>
        public bool IsHCalendarChecked
        {
            get { return _isHCalendarChecked; }
            set
            {
                _isHCalendarChecked = value;
                OnPropertyChanged(nameof(IsHCalendarChecked));
            }
        }

        /// <summary>
        /// Drives UfFormats.HCard, separate from IsHCardXfnChecked, which adds the HCardXFN
        /// describer. Checking both makes Dig parse the page once for each.
        /// </summary>
        public bool IsHCardChecked
        {
            get { return _isHCardChecked; }
            set
            {
                _isHCardChecked = value;
                OnPropertyChanged(nameof(IsHCardChecked));
            }
        }

        /// <summary>
        /// Drives UfFormats.Adr. GetDescribers checks it after License and Xfn although it is
        /// declared before them; the order of those checks, not this declaration order, sets
        /// artifact order.
        /// </summary>
        public bool IsAdrChecked
        {
            get { return _isAdrChecked; }
            set
            {
                _isAdrChecked = value;
                OnPropertyChanged(nameof(IsAdrChecked));
            }
        }

        /// <summary>
        /// Drives UfFormats.Xfn. It is independent of IsHCardXfnChecked, so either can be set
        /// without the other.
        /// </summary>
        public bool IsXfnChecked
        {
            get { return _isXfnChecked; }
            set
            {
                _isXfnChecked = value;
                OnPropertyChanged(nameof(IsXfnChecked));
            }
        }

        /// <summary>
        /// Drives UfFormats.License. IsItemLicenseChecked and IsHNewsLicenseItemChecked map to
        /// their own describers and are not implied by this one.
        /// </summary>
        public bool IsLicenseChecked
        {
            get { return _isLicenseChecked; }
            set
            {
                _isLicenseChecked = value;
                OnPropertyChanged(nameof(IsLicenseChecked));
            }
        }

        /// <summary>
        /// Drives UfFormats.HCardXFN, added right after the Adr describer.
        /// </summary>
        public bool IsHCardXfnChecked
        {
            get { return _isHCardXfnChecked; }
            set
            {
                _isHCardXfnChecked = value;
                OnPropertyChanged(nameof(IsHCardXfnChecked));
            }
        }

        public bool IsMeChecked
        {
            get { return _isMeChecked; }
            set
            {
                _isMeChecked = value;
                OnPropertyChanged(nameof(IsMeChecked));
            }
        }

        public bool IsNameChecked
        {
            get { return _isNameChecked; }
            set
            {
                _isNameChecked = value;
                OnPropertyChanged(nameof(IsNameChecked));
            }
        }

        /// <summary>
        /// Drives UfFormats.NextPrevious.
        /// </summary>
        public bool IsNextPreviousChecked
        {
            get { return _isNextPreviousChecked; }
            set
            {
                _isNextPreviousChecked = value;
                OnPropertyChanged(nameof(IsNextPreviousChecked));
            }
        }

        public bool IsNoFollowChecked
        {
            get { return _isNoFollowChecked; }
            set
            {
                _isNoFollowChecked = value;
                OnPropertyChanged(nameof(IsNoFollowChecked));
            }
        }

        public bool IsNutritionChecked
        {
            get { return _isNutritionChecked; }
            set
            {
                _isNutritionChecked = value;
                OnPropertyChanged(nameof(IsNutritionChecked));
            }
        }

        public bool IsOrgChecked
        {
            get { return _isOrgChecked; }
            set
            {
                _isOrgChecked = value;
                OnPropertyChanged(nameof(IsOrgChecked));
            }
        }

        /// <summary>
        /// Drives UfFormats.hNewsLicenseItem, whose factory name starts with a lower-case h unlike
        /// the other factories.
        /// </summary>
        public bool IsHNewsLicenseItemChecked
        {
            get { return _isHNewsLicenseItemChecked; }
            set
            {
                _isHNewsLicenseItemChecked = value;
                OnPropertyChanged(nameof(IsHNewsLicenseItemChecked));
            }
        }

        /// <summary>
        /// Drives UfFormats.Test, one of the four describers added last in GetDescribers, after
        /// XFolk; the other three are TestFixture, TestSuite and Assert.
        /// </summary>
        public bool IsTestChecked
        {
            get { return _isTestChecked; }
            set
            {
                _isTestChecked = value;
                OnPropertyChanged(nameof(IsTestChecked));
            }
        }

        public bool IsBookmarkChecked
        {
            get { return _isBookmarkChecked; }
            set
            {
                _isBookmarkChecked = value;
                OnPropertyChanged(nameof(IsBookmarkChecked));
            }
        }

        public bool IsCompetencyChecked
        {
            get { return _isCompetencyChecked; }
            set
            {
                _isCompetencyChecked = value;
                OnPropertyChanged(nameof(IsCompetencyChecked));
            }
        }

        public bool IsDirectoryChecked
        {
            get { return _isDirectoryChecked; }
            set
            {
                _isDirectoryChecked = value;
                OnPropertyChanged(nameof(IsDirectoryChecked));
            }
        }

        public bool IsEmailChecked
        {
            get { return _isEmailChecked; }
            set
            {
                _isEmailChecked = value;
                OnPropertyChanged(nameof(IsEmailChecked));
            }
        }

        public bool IsHNewsItemChecked
        {
            get { return _isHNewsItemChecked; }
            set
            {
                _isHNewsItemChecked = value;
                OnPropertyChanged(nameof(IsHNewsItemChecked));
            }
        }

        public bool IsEnclosureChecked
        {
            get { return _isEnclosureChecked; }
            set
            {
                _isEnclosureChecked = value;
                OnPropertyChanged(nameof(IsEnclosureChecked));
            }
        }

        public bool IsGeoChecked
        {
            get { return _isGeoChecked; }
            set
            {
                _isGeoChecked = value;
                OnPropertyChanged(nameof(IsGeoChecked));
            }
        }

        /// <summary>
        /// Declared between Geo and HAtomItem. SelectAll, DeselectAll, Clear and Update assign it
        /// last, while GetDescribers checks it just before HAtomItem.
        /// </summary>
        public bool IsHAtomChecked
        {
            get { return _isHAtomChecked; }
            set
            {
                _isHAtomChecked = value;
                OnPropertyChanged(nameof(IsHAtomChecked));
            }
        }

        public bool IsHAtomItemChecked
        {
            get { return _isHAtomItemChecked; }
            set
            {
                _isHAtomItemChecked = value;
                OnPropertyChanged(nameof(IsHAtomItemChecked));
            }
        }

        /// <summary>
        /// Drives UfFormats.Output. It selects a microformat type and does not affect which output
        /// converters run.
        /// </summary>
        public bool IsOutputChecked
        {
            get { return _isOutputChecked; }
            set
            {
                _isOutputChecked = value;
                OnPropertyChanged(nameof(IsOutputChecked));
            }
        }

        public bool IsPaymentChecked
        {
            get { return _isPaymentChecked; }
            set
            {
                _isPaymentChecked = value;
                OnPropertyChanged(nameof(IsPaymentChecked));
            }
        }

        public bool IsPrinciplesChecked
        {
            get { return _isPrinciplesChecked; }
            set
            {
                _isPrinciplesChecked = value;
                OnPropertyChanged(nameof(IsPrinciplesChecked));
            }
        }

        public bool IsRRuleChecked
        {
            get { return _isRRuleChecked; }
            set
            {
                _isRRuleChecked = value;
                OnPropertyChanged(nameof(IsRRuleChecked));
            }
        }

        /// <summary>
        /// Drives UfFormats.TestFixture in GetDescribers, despite the Text spelling in this
        /// property's name.
        /// </summary>
        public bool IsTextFixtureChecked
        {
            get { return _isTextFixtureChecked; }
            set
            {
                _isTextFixtureChecked = value;
                OnPropertyChanged(nameof(IsTextFixtureChecked));
            }
        }

        public bool IsTestSuiteChecked
        {
            get { return _isTestSuiteChecked; }
            set
            {
                _isTestSuiteChecked = value;
                OnPropertyChanged(nameof(IsTestSuiteChecked));
            }
        }

        public bool IsHRecipeChecked
        {
            get { return _isHRecipeChecked; }
            set
            {
                _isHRecipeChecked = value;
                OnPropertyChanged(nameof(IsHRecipeChecked));
            }
        }

        public bool IsHResumeChecked
        {
            get { return _isHResumeChecked; }
            set
            {
                _isHResumeChecked = value;
                OnPropertyChanged(nameof(IsHResumeChecked));
            }
        }

        public bool IsHReviewChecked
        {
            get { return _isHReviewChecked; }
            set
            {
                _isHReviewChecked = value;
                OnPropertyChanged(nameof(IsHReviewChecked));
            }
        }

        public bool IsHomeChecked
        {
            get { return _isHomeChecked; }
            set
            {
                _isHomeChecked = value;
                OnPropertyChanged(nameof(IsHomeChecked));
            }
        }

        public bool IsIngredientChecked
        {
            get { return _isIngredientChecked; }
            set
            {
                _isIngredientChecked = value;
                OnPropertyChanged(nameof(IsIngredientChecked));
            }
        }

        /// <summary>
        /// Drives UfFormats.ItemLicense, added between the Ingredient and Tag describers.
        /// </summary>
        public bool IsItemLicenseChecked
        {
            get { return _isItemLicenseChecked; }
            set
            {
                _isItemLicenseChecked = value;
                OnPropertyChanged(nameof(IsItemLicenseChecked));
            }
        }

        public bool IsTagChecked
        {
            get { return _isTagChecked; }
            set
            {
                _isTagChecked = value;
                OnPropertyChanged(nameof(IsTagChecked));
            }
        }

        /// <summary>
        /// GetDescribers checks this flag right after the hNewsLicenseItem one, so tel data comes
        /// before bookmark and later formats, although the property is declared near the end.
        /// </summary>
        public bool IsTelChecked
        {
            get { return _isTelChecked; }
            set
            {
                _isTelChecked = value;
                OnPropertyChanged(nameof(IsTelChecked));
            }
        }

        public bool IsVoteLinksChecked
        {
            get { return _isVoteLinksChecked; }
            set
            {
                _isVoteLinksChecked = value;
                OnPropertyChanged(nameof(IsVoteLinksChecked));
            }
        }

        /// <summary>
        /// Drives UfFormats.XFolk, a singular factory name for this plural property.
        /// </summary>
        public bool IsXFolksChecked
        {
            get { return _isXFolksChecked; }
            set
            {
                _isXFolksChecked = value;
                OnPropertyChanged(nameof(IsXFolksChecked));
            }
        }

        public bool IsAssertChecked
        {
            get { return _isAssertChecked; }
            set
            {
                _isAssertChecked = value;
                OnPropertyChanged(nameof(IsAssertChecked));
            }
        }

        /// <summary>
        /// Cached command for SelectAll, null until the property is first read.
        /// </summary>
        private ICommand _selectAllCommand;

        /// <summary>
        /// Built on first read and reused afterwards, so every binding that reads SelectAll gets
        /// the same command object.
        /// </summary>
        public ICommand SelectAll
        {
            get
            {
                return _selectAllCommand ?? (_selectAllCommand = new GenericCommand(SelectAllCommandAction, true));
            }
        }

        /// <summary>
        /// Sets each format flag to true through its property, so each raises its own change
        /// notification. The four output flags stay as they are, so a dig still needs an output
        /// choice or the text fallback in OnDigStart.
        /// </summary>
        private void SelectAllCommandAction(object obj)
        {
            IsHCalendarChecked = true;
            IsHCardChecked = true;
            IsAdrChecked = true;
            IsXfnChecked = true;

            IsLicenseChecked = true;
            IsHCardXfnChecked = true;
            IsMeChecked = true;
            IsNameChecked = true;
            IsNextPreviousChecked = true;
            IsNoFollowChecked = true;
            IsNutritionChecked = true;
            IsOrgChecked = true;
            IsHNewsLicenseItemChecked = true;
            IsTestChecked = true;
            IsBookmarkChecked = true;
            IsCompetencyChecked = true;
            IsDirectoryChecked = true;
            IsEmailChecked = true;
            IsHNewsItemChecked = true;
            IsEnclosureChecked = true;
            IsGeoChecked = true;
            IsHAtomItemChecked = true;
            IsOutputChecked = true;
            IsPaymentChecked = true;
            IsPrinciplesChecked = true;
            IsRRuleChecked = true;
            IsTextFixtureChecked = true;
            IsTestSuiteChecked = true;
            IsHRecipeChecked = true;
            IsHResumeChecked = true;
            IsHReviewChecked = true;
            IsHomeChecked = true;
            IsIngredientChecked = true;
            IsItemLicenseChecked = true;
            IsTagChecked = true;
            IsTelChecked = true;
            IsVoteLinksChecked = true;
            IsXFolksChecked = true;
            IsAssertChecked = true;
            IsHAtomChecked = true;
        }

        /// <summary>
        /// Cached command for DeselectAll, null until the property is first read.
        /// </summary>
        private ICommand _deselectAllCommand;

        /// <summary>
        /// Created lazily in the same way as SelectAll and reused on later reads.
        /// </summary>
        public ICommand DeselectAll
        {
            get
            {
                return _deselectAllCommand ?? (_deselectAllCommand = new GenericCommand(DeselectAllCommandAction, true));
            }
        }

        /// <summary>
        /// Mirrors SelectAllCommandAction with false. Unlike Clear, it leaves the output flags and
        /// base state alone, so the output choice survives.
        /// </summary>
        private void DeselectAllCommandAction(object obj)
        {
            IsHCalendarChecked = false;
            IsHCardChecked = false;
            IsAdrChecked = false;
            IsXfnChecked = false;

            IsLicenseChecked = false;
            IsHCardXfnChecked = false;
            IsMeChecked = false;
            IsNameChecked = false;
            IsNextPreviousChecked = false;
            IsNoFollowChecked = false;
            IsNutritionChecked = false;
            IsOrgChecked = false;
            IsHNewsLicenseItemChecked = false;
            IsTestChecked = false;
            IsBookmarkChecked = false;
            IsCompetencyChecked = false;
            IsDirectoryChecked = false;
            IsEmailChecked = false;
            IsHNewsItemChecked = false;
            IsEnclosureChecked = false;
            IsGeoChecked = false;
            IsHAtomItemChecked = false;
            IsOutputChecked = false;
            IsPaymentChecked = false;
            IsPrinciplesChecked = false;
            IsRRuleChecked = false;
            IsTextFixtureChecked = false;
            IsTestSuiteChecked = false;
            IsHRecipeChecked = false;
            IsHResumeChecked = false;
            IsHReviewChecked = false;
            IsHomeChecked = false;
            IsIngredientChecked = false;
            IsItemLicenseChecked = false;
            IsTagChecked = false;
            IsTelChecked = false;
            IsVoteLinksChecked = false;
            IsXFolksChecked = false;
            IsAssertChecked = false;
            IsHAtomChecked = false;
        }

        /// <summary>
        /// Clears the base state first, then sets every output and format flag to false. Afterwards
        /// GetDescribers and GetConverters return empty lists until flags are set again, apart from
        /// the text output that OnDigStart turns back on.
        /// </summary>
        public override void Clear()
        {
            base.Clear();

            IsJsonOutputSelected = false;
            IsXmlOutputSelected = false;
            IsHtmlOutputSelected = false;
            IsTextOutputSelected = false;

            IsHCalendarChecked = false;
            IsHCardChecked = false;
            IsAdrChecked = false;
            IsXfnChecked = false;

            IsLicenseChecked = false;
            IsHCardXfnChecked = false;
            IsMeChecked = false;
            IsNameChecked = false;
            IsNextPreviousChecked = false;
            IsNoFollowChecked = false;
            IsNutritionChecked = false;
            IsOrgChecked = false;
            IsHNewsLicenseItemChecked = false;
            IsTestChecked = false;
            IsBookmarkChecked = false;
            IsCompetencyChecked = false;
            IsDirectoryChecked = false;
            IsEmailChecked = false;
            IsHNewsItemChecked = false;
            IsEnclosureChecked = false;
            IsGeoChecked = false;
            IsHAtomItemChecked = false;
            IsOutputChecked = false;
            IsPaymentChecked = false;
            IsPrinciplesChecked = false;
            IsRRuleChecked = false;
            IsTextFixtureChecked = false;
            IsTestSuiteChecked = false;
            IsHRecipeChecked = false;
            IsHResumeChecked = false;
            IsHReviewChecked = false;
            IsHomeChecked = false;
            IsIngredientChecked = false;
            IsItemLicenseChecked = false;
            IsTagChecked = false;
            IsTelChecked = false;
            IsVoteLinksChecked = false;
            IsXFolksChecked = false;
            IsAssertChecked = false;
            IsHAtomChecked = false;
        }

        /// <summary>
        ///     Update the necessary properties of the view model.
        /// </summary>
        /// <param name="replacement">The view model to use to update the properties</param>
        public override void Update(IMinerViewModel replacement)
        {
            // The replacement reaches base.Update as given, null included, before the checks below
            // run.
            base.Update(replacement);

            if (null != replacement)
            {
                // A replacement of another IMinerViewModel type fails this cast and leaves every
                // flag here unchanged.
                var model = replacement as MicroformatsViewModel;

                if (null != model)
                {
                    // Copies the output flags and then the format flags through the setters, so
                    // each raises a notification on this instance. For example, a replacement with
                    // only JSON output and HCard set leaves exactly those two flags true here.
                    IsJsonOutputSelected = model.IsJsonOutputSelected;
                    IsXmlOutputSelected = model.IsXmlOutputSelected;
                    IsHtmlOutputSelected = model.IsHtmlOutputSelected;
                    IsTextOutputSelected = model.IsTextOutputSelected;

                    IsHCalendarChecked = model.IsHCalendarChecked;
                    IsHCardChecked = model.IsHCardChecked;
                    IsAdrChecked = model.IsAdrChecked;
                    IsXfnChecked = model.IsXfnChecked;

                    IsLicenseChecked = model.IsLicenseChecked;
                    IsHCardXfnChecked = model.IsHCardXfnChecked;
                    IsMeChecked = model.IsMeChecked;
                    IsNameChecked = model.IsNameChecked;
                    IsNextPreviousChecked = model.IsNextPreviousChecked;
                    IsNoFollowChecked = model.IsNoFollowChecked;
                    IsNutritionChecked = model.IsNutritionChecked;
                    IsOrgChecked = model.IsOrgChecked;
                    IsHNewsLicenseItemChecked = model.IsHNewsLicenseItemChecked;
                    IsTestChecked = model.IsTestChecked;
                    IsBookmarkChecked = model.IsBookmarkChecked;
                    IsCompetencyChecked = model.IsCompetencyChecked;
                    IsDirectoryChecked = model.IsDirectoryChecked;
                    IsEmailChecked = model.IsEmailChecked;
                    IsHNewsItemChecked = model.IsHNewsItemChecked;
                    IsEnclosureChecked = model.IsEnclosureChecked;
                    IsGeoChecked = model.IsGeoChecked;
                    IsHAtomItemChecked = model.IsHAtomItemChecked;
                    IsOutputChecked = model.IsOutputChecked;
                    IsPaymentChecked = model.IsPaymentChecked;
                    IsPrinciplesChecked = model.IsPrinciplesChecked;
                    IsRRuleChecked = model.IsRRuleChecked;
                    IsTextFixtureChecked = model.IsTextFixtureChecked;
                    IsTestSuiteChecked = model.IsTestSuiteChecked;
                    IsHRecipeChecked = model.IsHRecipeChecked;
                    IsHResumeChecked = model.IsHResumeChecked;
                    IsHReviewChecked = model.IsHReviewChecked;
                    IsHomeChecked = model.IsHomeChecked;
                    IsIngredientChecked = model.IsIngredientChecked;
                    IsItemLicenseChecked = model.IsItemLicenseChecked;
                    IsTagChecked = model.IsTagChecked;
                    IsTelChecked = model.IsTelChecked;
                    IsVoteLinksChecked = model.IsVoteLinksChecked;
                    IsXFolksChecked = model.IsXFolksChecked;
                    IsAssertChecked = model.IsAssertChecked;
                    IsHAtomChecked = model.IsHAtomChecked;
                }
            }
        }

        /// <summary>
        /// Gives ArtifactJsonFormat its sample value at construction time, before any flag is set.
        /// </summary>
        public MicroformatsViewModel()
        {
            // Serializes an array of two MicroformatsArtifact samples with Json.NET indented
            // formatting: one wraps JSON text and one wraps XML text, matching the shapes the JSON
            // and XML converters produce. The resulting JSON layout depends on how
            // MicroformatsArtifact serializes.
            ArtifactJsonFormat = JsonConvert.SerializeObject(new[]
            {
                new MicroformatsArtifact("{\"microformats\": {\"license\": [{\"text\": \"知识共享 署名-相同方式共享 3.0协议\", \"link\": \"\\/\\/zh.wikipedia.org\\/wiki\\/Wikipedia:CC-BY-SA-3.0%E5%8D%8F%E8%AE%AE%E6%96%87%E6%9C%AC\" }, {\"link\": \"\\/\\/creativecommons.org\\/licenses\\/by-sa\\/3.0\\/deed.zh\" }]}}"),
                new MicroformatsArtifact("<microformats><license><text>Creative Commons Attribution/Share-Alike Lisansı</text><link>//en.wikipedia.org/wiki/Wikipedia:Text_of_Creative_Commons_Attribution-ShareAlike_3.0_Unported_License</link></license><license><link>//creativecommons.org/licenses/by-sa/3.0/</link></license></microformats>")
            }, Formatting.Indented);
        }
    }
}
