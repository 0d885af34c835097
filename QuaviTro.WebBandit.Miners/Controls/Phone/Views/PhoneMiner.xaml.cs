/*
 * Phone number miner that adds two number patterns to its view model's expression list and builds
 * each artifact directly from the given text.
 */
using System;
using QuaviTro.WebBandit.Common;
using QuaviTro.WebBandit.Miners.Controls.Phone.Models;
using QuaviTro.WebBandit.Miners.Controls.Phone.ViewModels;
using QuaviTro.WebBandit.Models;

namespace QuaviTro.WebBandit.Miners.Controls.Phone.Views
{
    public partial class PhoneMiner : PresentationMiner
    {
        public PhoneMiner() : base(
            MinerSettings.Create(new Guid("1e129327-0cad-4e11-b255-967964aa714a"), "Phone", false,
                "Mines for Phone Numbers", 12, "assets\\images\\miners\\phone-miner.png"),
            Locator<PhoneViewModel>.Value)
        {
            InitializeComponent();
            var viewModel = Locator<PhoneViewModel>.Value;
            // Unescaped dots match any one character, so "1-555-123-4567" and "555 123 4567" both
            // fit. The second pattern allows an optional bracketed area code, as in "(555)
            // 123-4567".
            viewModel.RegularExpressions.Add("(([0-9]{1,2}.)?[0-9]{3}.[0-9]{3}.[0-9]{4})");
            viewModel.RegularExpressions.Add("\\(?\\d{3}\\)?[-\\s\\.]?\\d{3}[-\\s\\.]?\\d{4}");
        }

        public override Artifact CreateArtifact(string value)
        {
           return new PhoneArtifact(value);
        }
    }
}
