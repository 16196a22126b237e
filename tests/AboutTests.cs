/*
 * Drives the About page through the test phone and checks what it shows and what its launchers
 * print to the captured console. The version line must match the Version attribute in
 * WMAppManifest.xml. Tapping the hub tile and then the donate bubble prints launcher lines into
 * Screen in that order. The intro window's bar toggles playback, and its timer moves the slides
 * on. The FAQ stack alternates two page styles, and a stored donateLater value of "already" shows
 * the thank-you text as soon as the page opens.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Telerik.Windows.Controls;
using Xunit;

namespace BatteryStatus.Tests
{
    public class AboutTests : PhoneTest
    {
        [Fact]
        public void ShowsTheVersionAndOpensSupportEmailAndDonate()
        {
            Start();
            Open("About");
            // The manifest is read relative to the working directory, which PhoneTest sets to the
            // test output folder, so this expectation follows whatever version the manifest holds.
            string version = System.Xml.Linq.XDocument.Load("WMAppManifest.xml").Root.Element("App").Attribute("Version").Value;
            Assert.Equal(Localization.AppResources.version + " " + version, Named<TextBlock>("textBlockVersion").Text);
            Named<UIElement>("hubtile").OnMouseLeftButtonDown();
            Bar(2);
            // The ?? "" lets a text that is either null or empty pass before the bubble is tapped.
            Assert.Equal("", Named<TextBlock>("donateBubbleText").Text ?? "");
            Named<UIElement>("donateBubble").OnMouseLeftButtonDown();
            Assert.Equal(Localization.AppResources.thankYou, Named<TextBlock>("donateBubbleText").Text);
            // The first line printed comes from the hub tile (browser) and the second from bar
            // button 2 (e-mail). TrimEnd drops any trailing carriage return or spaces that would
            // break the comparison.
            Assert.Equal(new[] { "[browser] http://forum.xda-developers.com/showthread.php?t=1328730", "[e-mail] to developer@mail.example, subject Battery Status" },
                Screen.ToString().Split('\n').Take(2).Select(l => l.TrimEnd()));
            Assert.Contains("[browser] https://www.paypal.com/", Screen.ToString());
        }

        [Fact]
        public void IntroPlaysPausesPlaysAgainAndCloses()
        {
            Start();
            Open("About");
            var window = Named<RadWindow>("radWindow");
            var intro = Named<Intro>("intro");
            Bar(1);
            Assert.True(window.IsOpen && intro.playing);
            Assert.Equal("/Images/Intro/1.png", ((Image)intro.FindName("slide")).Source.ToString());
            // Pumping the dispatcher for 3.2 seconds lets the intro timer advance the slide from
            // 1.png to 2.png.
            UIThread.Pump(TimeSpan.FromSeconds(3.2));
            Assert.Equal("/Images/Intro/2.png", ((Image)intro.FindName("slide")).Source.ToString());

            // Button 0 toggles between pause and play: its text swaps between pause and play, and
            // it stops or restarts playTimer. Button 1 closes the window and stops playback.
            window.ApplicationBarInfo.Buttons[0].OnClick();
            Assert.False(intro.playing || intro.playTimer.IsEnabled);
            Assert.Equal(Localization.AppResources.play, window.ApplicationBarInfo.Buttons[0].Text);
            window.ApplicationBarInfo.Buttons[0].OnClick();
            Assert.True(intro.playing && intro.playTimer.IsEnabled);
            Assert.Equal(Localization.AppResources.pause, window.ApplicationBarInfo.Buttons[0].Text);
            window.ApplicationBarInfo.Buttons[1].OnClick();
            Assert.False(window.IsOpen || intro.playing || intro.playTimer.IsEnabled);
        }

        [Fact]
        public void FaqAlternatesQuestionAndAnswerStyles()
        {
            Start();
            Open("About");
            var styles = Named<StackPanel>("faqStack").Children.Cast<TextBlock>().Select(t => t.Style).ToList();
            // There are 22 blocks, so 11 question and answer pairs. Even indices must use the very
            // same label style instance from the page resources, and odd indices the text style.
            Assert.Equal(22, styles.Count);
            for (int i = 0; i < styles.Count; i++)
            {
                Assert.Same(Page.Resources[i % 2 == 0 ? "textBlockFaqLabelStyle" : "textBlockFaqTextStyle"], styles[i]);
            }
            Assert.Equal(Localization.AppResources.faq11q, ((TextBlock)Named<StackPanel>("faqStack").Children[0]).Text);
        }

        [Theory]
        [InlineData("already", true)]
        [InlineData("later", false)]
        public void ThanksOnlyWhenAlreadyDonated(string donateLater, bool thanked)
        {
            Settings["donateLater"] = donateLater;
            Start();
            Open("About");
            // Only "already" leaves the thank-you text in the bubble; "later" does not.
            Assert.Equal(thanked, Named<TextBlock>("donateBubbleText").Text == Localization.AppResources.thankYou);
        }
    }
}
