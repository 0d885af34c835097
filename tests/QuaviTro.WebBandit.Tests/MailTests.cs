/*
 * Checks the fluent mail builder and its template engine without a mail server. A message sent
 * with the pickup-directory method is written as an .eml file and read back, and a message with no
 * recipient throws. MessageTemplate replaces placeholders only in the bracket styles switched on.
 * MailBox.Validate accepts only a whole address, in any letter case.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Mail;
using QuaviTro.Mail;
using Xunit;

namespace QuaviTro.WebBandit.Tests
{
    public class MailTests
    {
        [Fact]
        public void Send_WritesTheMessageToThePickupDirectory()
        {
            // A fresh folder for each run, so Single() finds exactly this message's file; the
            // folder and its contents are deleted afterwards.
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                new FluentMail()
                    .From(new MailBox("shop@example.com", "Shop"))
                    .To(new MailBox("anna@example.com", "Anna"))
                    .Subject("Your order")
                    .Text(new MessageTemplate().FromText("Dear {Name}, thank you.").DataFrom(new { Name = "Anna" }).BetweenBraces())
                    .DeliveryMethod(SmtpDeliveryMethod.SpecifiedPickupDirectory)
                    .PickupDirectoryLocation(folder)
                    .Send();

                var eml = File.ReadAllText(Directory.GetFiles(folder, "*.eml").Single());
                Assert.Contains("anna@example.com", eml);
                Assert.Contains("Subject: Your order", eml);
                Assert.Contains("Dear Anna, thank you.", eml);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void Send_WithoutRecipient_Throws()
        {
            var mail = new FluentMail().From(new MailBox("shop@example.com")).Text("Hello");

            Assert.Throws<InvalidEmailMessageConfigurationException>(() => mail.Send());
        }

        [Fact]
        public void MessageTemplate_FillsEveryDelimiterStyle_AndThrowsWithoutData()
        {
            var template = new MessageTemplate().FromText("{Name}, [Name] and (Name); {Missing}")
                .BetweenBraces().BetweenSquareBrackets().BetweenParenthesis();

            // With no data the placeholders cannot be filled, so rendering throws. With data, an
            // unknown name such as Missing is left as written.
            Assert.Throws<InvalidTemplateException>(() => template.ToString());
            Assert.Equal("Anna, Anna and Anna; {Missing}", template.DataFrom(new { Name = "Anna" }).ToString());
            // No delimiter style is switched on here, so the braces are left in place even though
            // Name has a value.
            Assert.Equal("{Name} stays", new MessageTemplate().FromText("{Name} stays").DataFrom(new { Name = "Anna" }).ToString());
        }

        [Fact]
        public void MailBox_Validate_TakesAWholeAddressInAnyCase()
        {
            Assert.True(MailBox.Validate("Anna.Smith@Example.COM"));
            Assert.False(MailBox.Validate("write to anna@example.com today"));
        }
    }
}
