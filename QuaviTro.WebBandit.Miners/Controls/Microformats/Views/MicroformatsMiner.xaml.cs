/*
 * Mines a loaded HTML page for the microformat types and output formats chosen in
 * MicroformatsViewModel. OnDigStart ensures at least one output is selected. Dig then builds
 * describers and converters from the view model's flags, parses the page once per describer and
 * renders each non-empty parse with every converter. Each rendered string becomes a
 * MicroformatsArtifact that is added to the view model's mined list under a lock keyed by this
 * type, skipping artifacts already listed; only the newly added ones are returned.
 */
namespace QuaviTro.WebBandit.Miners.Controls.Microformats.Views
{
    using QuaviTro.Framework.Threading;
    using QuaviTro.Framework.ToolBelt;
    using QuaviTro.WebBandit.Common;
    using QuaviTro.WebBandit.Miners.Controls.Microformats.Models;
    using QuaviTro.WebBandit.Miners.Controls.Microformats.ViewModels;
    using QuaviTro.WebBandit.Models;
    using HtmlAgilityPack;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using UfXtract;

    public partial class MicroformatsMiner
        : PresentationMiner
    {
        /// <summary>
        /// Hands PresentationMiner the settings from MinerSettings.Create and the view model from
        /// Locator, the same accessor that Dig and the helper methods use to read the flags.
        /// </summary>
        public MicroformatsMiner()
            : base(MinerSettings.Create(new Guid("E92ED469-BE4D-4407-ABDA-E944C35A1035"), "Microformat", false, "Mines for Microformats", 15, "assets\\images\\miners\\microformats.png"), Locator<MicroformatsViewModel>.Value)
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs the base start logic, then selects text output if no output flag is set. That keeps
        /// GetConverters from returning an empty array, which would make Dig return nothing.
        /// </summary>
        public override void OnDigStart()
        {
            base.OnDigStart();

            var viewModel = Locator<MicroformatsViewModel>.Value;

            if (!viewModel.IsHtmlOutputSelected && !viewModel.IsJsonOutputSelected && !viewModel.IsXmlOutputSelected && !viewModel.IsTextOutputSelected)
            {
                viewModel.IsTextOutputSelected = true;
            }
        }

        /// <summary>
        /// 这里是最重要的地方，和数据挖掘直接相关。
        /// 跟进传入的参数，用不同的方式做出相应。
        /// 返回一个artifacts的数组
        /// </summary>
        /// <param name="document"></param>
        /// <param name="url"></param>
        /// <returns></returns>
        public override IEnumerable<IArtifact> Dig(HtmlDocument document, string url)
        {
            // Holds only artifacts this call adds to the shared list, so a page whose data was
            // already mined contributes nothing to the return value.
            var result = new List<MicroformatsArtifact>();
            var viewModel = Locator<MicroformatsViewModel>.Value;

            //根据数据图谱相关的项，每个都放到一个数组里
            var describers = GetDescribers().ToArray();

            // If either array is empty the loop is skipped and an empty list is returned. For
            // example, with no format checked there are zero describers and no artifacts, whatever
            // outputs are selected.
            var converters = GetConverters().ToArray();

            if (describers.Any() && converters.Any())
            {
                // Describers form the outer loop and converters the inner one. With HCard and Geo
                // checked and JSON and text selected, artifacts arrive as HCard-JSON, HCard-text,
                // Geo-JSON, Geo-text, minus duplicates.
                foreach (var describer in describers)
                {
                    // A new parser per describer loads the whole root inner HTML, so the markup is
                    // parsed once for each checked format.
                    var parser = new UfParse();
                    parser.Load(document.DocumentNode.InnerHtml, describer);

                    // A format with no matching nodes yields no artifact, not even an empty one.
                    if (parser.Data.Nodes.Count > 0)
                    {
                        foreach (var converter in converters)
                        {
                            // The writer wraps this same buffer, so output written by the XML
                            // converter ends up in buffer just like the strings appended by the
                            // other branches.
                            var buffer = new StringBuilder();
                            var writer = new StringWriter(buffer);

                            // The first matching branch renders the data. JSON and machine HTML
                            // conversion also take the describer, while XML and string conversion
                            // use the parsed data alone.
                            if (converter is UfDataToJson)
                            {
                                buffer.Append((converter as UfDataToJson).Convert(parser.Data, describer));
                            }
                            else if (converter is UfDataToXml)
                            {
                                (converter as UfDataToXml).Convert(parser.Data, writer);
                            }
                            else if (converter is UfDataToMachineHtml)
                            {
                                buffer.Append((converter as UfDataToMachineHtml).Convert(parser.Data, describer));
                            }
                            else if (converter is UfDataToString)
                            {
                                buffer.Append((converter as UfDataToString).Convert(parser.Data));
                            }

                            // Yes, it is a pipeline component, but we need to isolate it
                            lock (SynchronizationLock.GetLock(this.GetType().FullName.GetMethodKey()))
                            {
                                // The lock object comes from a key built from this type's full
                                // name. The Contains check and the AddRange below therefore run as
                                // one step with respect to any other code holding that same lock
                                // object.
                                var artifact = new MicroformatsArtifact(buffer.ToString());

                                // An artifact already in the shared list is neither added again
                                // nor returned.
                                if (!viewModel.MinedArtifacts.Artifacts.Contains(artifact))
                                {
                                    viewModel.MinedArtifacts.Artifacts.AddRange(new[] { artifact });
                                    result.Add(artifact);
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Builds converters in the fixed order HTML, JSON, text, XML from the output flags. They
        /// are held as objects so Dig chooses the conversion call by runtime type.
        /// </summary>
        private object[] GetConverters()
        {
            var viewModel = Locator<MicroformatsViewModel>.Value;
            var converters = new List<object>();

            if (viewModel.IsHtmlOutputSelected)
            {
                converters.Add(new UfDataToMachineHtml());
            }

            if (viewModel.IsJsonOutputSelected)
            {
                converters.Add(new UfDataToJson());
            }

            if (viewModel.IsTextOutputSelected)
            {
                converters.Add(new UfDataToString());
            }

            if (viewModel.IsXmlOutputSelected)
            {
                converters.Add(new UfDataToXml());
            }

            return converters.ToArray();
        }

        /// <summary>
        /// Adds one describer per true format flag, in the order of the checks below rather than
        /// property declaration order. For example, with IsGeoChecked and IsHCalendarChecked true
        /// the result is HCalendar then Geo.
        /// </summary>
        private IEnumerable<UfFormatDescriber> GetDescribers()
        {
            var viewModel = Locator<MicroformatsViewModel>.Value;

            var describers = new List<UfFormatDescriber>();
            if (viewModel.IsHCalendarChecked)
            {
                describers.Add(UfFormats.HCalendar());
            }

            if (viewModel.IsHCardChecked)
            {
                describers.Add(UfFormats.HCard());
            }

            if (viewModel.IsLicenseChecked)
            {
                describers.Add(UfFormats.License());
            }

            if (viewModel.IsXfnChecked)
            {
                describers.Add(UfFormats.Xfn());
            }

            if (viewModel.IsAdrChecked)
            {
                describers.Add(UfFormats.Adr());
            }

            if (viewModel.IsHCardXfnChecked)
            {
                describers.Add(UfFormats.HCardXFN());
            }

            if (viewModel.IsMeChecked)
            {
                describers.Add(UfFormats.Me());
            }

            if (viewModel.IsNameChecked)
            {
                describers.Add(UfFormats.Name());
            }

            if (viewModel.IsNextPreviousChecked)
            {
                describers.Add(UfFormats.NextPrevious());
            }

            if (viewModel.IsNoFollowChecked)
            {
                describers.Add(UfFormats.NoFollow());
            }

            if (viewModel.IsNutritionChecked)
            {
                describers.Add(UfFormats.Nutrition());
            }

            if (viewModel.IsOrgChecked)
            {
                describers.Add(UfFormats.Org());
            }

            if (viewModel.IsHNewsLicenseItemChecked)
            {
                describers.Add(UfFormats.hNewsLicenseItem());
            }

            if (viewModel.IsTelChecked)
            {
                describers.Add(UfFormats.Tel());
            }

            if (viewModel.IsBookmarkChecked)
            {
                describers.Add(UfFormats.Bookmark());
            }

            if (viewModel.IsCompetencyChecked)
            {
                describers.Add(UfFormats.Competency());
            }

            if (viewModel.IsDirectoryChecked)
            {
                describers.Add(UfFormats.Directory());
            }

            if (viewModel.IsEmailChecked)
            {
                describers.Add(UfFormats.Email());
            }

            if (viewModel.IsHNewsItemChecked)
            {
                describers.Add(UfFormats.HNewsItem());
            }

            if (viewModel.IsEnclosureChecked)
            {
                describers.Add(UfFormats.Enclosure());
            }

            if (viewModel.IsGeoChecked)
            {
                describers.Add(UfFormats.Geo());
            }

            if (viewModel.IsHAtomChecked)
            {
                describers.Add(UfFormats.HAtom());
            }

            if (viewModel.IsHAtomItemChecked)
            {
                describers.Add(UfFormats.HAtomItem());
            }

            if (viewModel.IsOutputChecked)
            {
                describers.Add(UfFormats.Output());
            }

            if (viewModel.IsPaymentChecked)
            {
                describers.Add(UfFormats.Payment());
            }

            if (viewModel.IsPrinciplesChecked)
            {
                describers.Add(UfFormats.Principles());
            }

            if (viewModel.IsRRuleChecked)
            {
                describers.Add(UfFormats.RRule());
            }

            if (viewModel.IsVoteLinksChecked)
            {
                describers.Add(UfFormats.VoteLinks());
            }

            if (viewModel.IsHRecipeChecked)
            {
                describers.Add(UfFormats.HRecipe());
            }

            if (viewModel.IsHResumeChecked)
            {
                describers.Add(UfFormats.HResume());
            }

            if (viewModel.IsHReviewChecked)
            {
                describers.Add(UfFormats.HReview());
            }

            if (viewModel.IsHomeChecked)
            {
                describers.Add(UfFormats.Home());
            }

            if (viewModel.IsIngredientChecked)
            {
                describers.Add(UfFormats.Ingredient());
            }

            if (viewModel.IsItemLicenseChecked)
            {
                describers.Add(UfFormats.ItemLicense());
            }

            if (viewModel.IsTagChecked)
            {
                describers.Add(UfFormats.Tag());
            }

            if (viewModel.IsXFolksChecked)
            {
                describers.Add(UfFormats.XFolk());
            }

            if (viewModel.IsTestChecked)
            {
                describers.Add(UfFormats.Test());
            }

            // IsTextFixtureChecked selects the TestFixture describer.
            if (viewModel.IsTextFixtureChecked)
            {
                describers.Add(UfFormats.TestFixture());
            }

            if (viewModel.IsTestSuiteChecked)
            {
                describers.Add(UfFormats.TestSuite());
            }

            if (viewModel.IsAssertChecked)
            {
                describers.Add(UfFormats.Assert());
            }

            return describers;
        }

        /// <summary>
        /// Wraps a given value in the same artifact type that Dig creates, so artifacts built here
        /// and in Dig share one type.
        /// </summary>
        public override Artifact CreateArtifact(string value)
        {
            return new MicroformatsArtifact(value);
        }
    }
}
