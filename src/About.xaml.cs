/*
 * Builds an About page that shows credits, translators, donors, the app version and a list of FAQ
 * entries, plus four application bar buttons. The constructor raises the global loading flag and
 * fills every text block. It reads the version from the app manifest, builds the FAQ as
 * alternating question and answer text blocks, and wires the button handlers. The handlers open
 * browser or email tasks or start an intro slideshow in a pop-up window with its own play/pause
 * and close buttons. The Loaded handler clears the loading flag once the page is shown.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Helpers;

namespace BatteryStatus
{
    public partial class About
    {
        /// <summary>
        /// Question and answer strings in pairs, question first: 22 entries make 11 pairs, with
        /// faq11 leading. The constructor loop styles entries by index parity, so adding an entry
        /// without its partner shifts every later question into the answer style.
        /// </summary>
        List<string> faq = new List<string>
            {
            Localization.AppResources.faq11q,Localization.AppResources.faq11a,
            Localization.AppResources.faq1q,Localization.AppResources.faq1a,
            Localization.AppResources.faq2q,Localization.AppResources.faq2a,
            Localization.AppResources.faq3q,Localization.AppResources.faq3a,
            Localization.AppResources.faq4q,Localization.AppResources.faq4a,
            Localization.AppResources.faq5q,Localization.AppResources.faq5a,
            Localization.AppResources.faq6q,Localization.AppResources.faq6a,
            Localization.AppResources.faq7q,Localization.AppResources.faq7a,
            Localization.AppResources.faq8q,Localization.AppResources.faq8a,
            Localization.AppResources.faq9q,Localization.AppResources.faq9a,
            Localization.AppResources.faq10q,Localization.AppResources.faq10a
            };

        /// <summary>
        /// Every label, the application bar and the FAQ stack are filled here, so the page is
        /// complete before it is first shown.
        /// </summary>
        public About()
        {
            // Set before InitializeComponent so the indicator covers the page build;
            // PhoneApplicationPage_Loaded turns it off again.
            GlobalLoading.Instance.IsLoading = true;
            InitializeComponent();

            // add Tribute for DLL Import
            textBlockDLLImport.Text = "• helper00@XDA: "+Localization.AppResources.aboutFiinix+"\n• helper01\n"
                + "• helper02 (Battery Saver GUID)\n"
                + "• helper03\n"
                + "• helper04 (colorful icons)\n"
                + "• helper05 (colored background icons)\n"
                + "• helper06 (colored status icons";

            // add names of translators
            textBlockTranslators.Text = 
               "Chinese (Simplified): translator01\n"+
               "Chinese (Traditional): translator02\n"+
               "Croatian: translator03\n"+
               "Czech: translator04, translator05\n"+
               "Danish: translator06\n"+
               "Dutch: translator07, translator08, translator09\n"+
               "Finnish: translator10\n"+
               "French: translator11, translator12\n"+
               "Georgian: translator13\n"+
               "Greek: translator14, translator15\n"+
               "Hungarian: translator16\n"+
               "Italian: translator17, translator18\n"+
               "Korean: translator19, translator20\n"+
               "Norwegian: translator21\n"+
               "Polish: translator22\n"+
               "Portuguese (Portugal): translator23\n"+
               "Portuguese (Brazil): translator24\n"+
               "Russian: translator25\n"+
               "Slovenian: translator26\n"+
               "Spanish: translator27\n" +
               "Swedish: translator28";

            // add names of donators
            textBlockDonators.Text =
               "translator27 (2x)\nsupporter01\nsupporter02\ntranslator28\ntranslator24 (2x)\ntranslator11\nsupporter03\nsupporter04\nsupporter05\n"+
               "supporter06\nsupporter07\nsupporter08\n"+
               "'supporter09' News editor for 1800PocketPC.com\n"+
               "supporter10\nsupporter11\nsupporter05\nsupporter12\nsupporter13\nsupporter14\nsupporter15";

            
            // set Version
            textBlockVersion.Text = hubtile.Notification =  Localization.AppResources.version+" "+ (System.Xml.Linq.XDocument.Load("WMAppManifest.xml")).Root.Element("App").Attribute("Version").Value;

            // add application bar
            ApplicationBar = new Microsoft.Phone.Shell.ApplicationBar();
            // The application bar is created in code rather than markup, which is why the button
            // labels can come from the localized resources.
            ApplicationBar.IsVisible = true;
            // Only icon buttons are added below, so the overflow menu is disabled.
            ApplicationBar.IsMenuEnabled = false;

            // create application bar items
            
            hubtile.Title = Localization.AppResources.BatteryStatusNormal;
            // The hub tile shows the normal battery status title and the about message; its
            // Notification was set to the version string just above.
            hubtile.Message = Localization.AppResources.about;
            // Each button follows the same steps: an icon from /Images, a localized label, a click
            // handler, then it is added to the bar in display order.
            Microsoft.Phone.Shell.ApplicationBarIconButton supportButton;
            // add item ApplicationBarIconButton supportButton
            supportButton = new Microsoft.Phone.Shell.ApplicationBarIconButton(new Uri("/Images/support.png", UriKind.Relative));
            supportButton.Text = Localization.AppResources.support;
            supportButton.Click += SupportButton_Click;
            ApplicationBar.Buttons.Add(supportButton);

            // add item ApplicationBarIconButton introButton
            Microsoft.Phone.Shell.ApplicationBarIconButton introButton;
            introButton = new Microsoft.Phone.Shell.ApplicationBarIconButton(new Uri("/Images/intro.png", UriKind.Relative));
            introButton.Text = Localization.AppResources.intro;
            introButton.Click +=IntroButton_Click;
            ApplicationBar.Buttons.Add(introButton);

            // add item ApplicationBarIconButton email
            Microsoft.Phone.Shell.ApplicationBarIconButton emailButton;
            emailButton = new Microsoft.Phone.Shell.ApplicationBarIconButton(new Uri("/Images/email.png", UriKind.Relative));
            emailButton.Text = Localization.AppResources.emailMe;
            emailButton.Click +=EMailButton_Click;
            ApplicationBar.Buttons.Add(emailButton);
            
            // add item
            Microsoft.Phone.Shell.ApplicationBarIconButton donateButton;
            donateButton = new Microsoft.Phone.Shell.ApplicationBarIconButton(new Uri("/Images/donate.png", UriKind.Relative));
            donateButton.Text = Localization.AppResources.donateButton;
            donateButton.Click += DonateButton_Click;
            ApplicationBar.Buttons.Add(donateButton);

            // say "Thank you" if already donation
            if((System.IO.IsolatedStorage.IsolatedStorageSettings.ApplicationSettings["donateLater"]).ToString()=="already")
            {
                // The donation bubble shows the thanks text only when the stored "donateLater"
                // setting reads "already"; any other value keeps the markup default.
                donateBubbleText.Text = Localization.AppResources.thankYou;
            }

            // translate RadWindow Application Bar
            radWindow.ApplicationBarInfo.Buttons[0].Text = Localization.AppResources.pause;
            // Button 0 is the play/pause toggle, whose label and icon
            // ApplicationBarPlayButton_Click swaps later; button 1 closes the pop-up.
            radWindow.ApplicationBarInfo.Buttons[1].Text = Localization.AppResources.close;

            // i is the position in faq and picks the style: even positions are questions with the
            // label style, odd positions are answers with the text style. For example, i=2 is
            // faq1q as a label and i=3 is faq1a as body text.
            int i = 0;
            TextBlock tb;

            foreach(string text in faq)
            {
                tb = new TextBlock();
                tb.Text = text;
                tb.TextWrapping = TextWrapping.Wrap;
                if (i % 2 == 0)
                {
                    tb.Style = (Style)this.Resources["textBlockFaqLabelStyle"];
                }
                else
                {
                     tb.Style = (Style)this.Resources["textBlockFaqTextStyle"];
                }
                // Blocks are appended in list order, so each answer sits directly under its
                // question.
                faqStack.Children.Add(tb);
                i += 1;
            }
        }


        /// <summary>
        /// Opens the project's forum thread in the phone browser. Unlike SupportButton_Click, it
        /// has no exception guard.
        /// </summary>
        private void hyperlinkButton1_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Phone.Tasks.WebBrowserTask webBrowserTask = new Microsoft.Phone.Tasks.WebBrowserTask();
            webBrowserTask.Uri = new Uri("http://forum.xda-developers.com/showthread.php?t=1006331");
            webBrowserTask.Show();
        }

        /// <summary>
        /// Tapping this text block shows a fixed message box and nothing else.
        /// </summary>
        private void textBlockXiaochi_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MessageBox.Show("给我的小月，我永远爱你~~~ ♥");
        }

        // mouse click
        // handle the mouse click
        private void HubTile_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A tap on the hub tile does the same as the support button; MouseButtonEventArgs is
            // passed through as plain EventArgs.
            SupportButton_Click(sender, e);
        }
        // default items tapped
        private void SupportButton_Click(object sender, EventArgs e)
        {
            // Any exception from creating or showing the browser task is swallowed, so a failure
            // leaves the page unchanged and silent.
            try
            {
                Microsoft.Phone.Tasks.WebBrowserTask webBrowserTask = new Microsoft.Phone.Tasks.WebBrowserTask();
                webBrowserTask.Uri = new Uri("http://forum.xda-developers.com/showthread.php?t=1328730");
                webBrowserTask.Show();
            }
            catch (Exception)
            {
            }
        }
        private void EMailButton_Click(object sender, EventArgs e)
        {
            // The compose screen opens with the recipient and subject filled in; the user writes
            // and sends the message.
            Microsoft.Phone.Tasks.EmailComposeTask emailComposeTask = new Microsoft.Phone.Tasks.EmailComposeTask();
            emailComposeTask.To = "developer@mail.example";
            emailComposeTask.Subject = "Battery Status";
            emailComposeTask.Show();
        }
        /// <summary>
        /// Opens the donation page in the browser and then swaps the bubble to the thanks text at
        /// once. This does not depend on whether a donation was made, and it does not change the
        /// stored "donateLater" setting.
        /// </summary>
        private void DonateButton_Click(object sender, EventArgs e)
        {
            Microsoft.Phone.Tasks.WebBrowserTask webBrowserTask = new Microsoft.Phone.Tasks.WebBrowserTask();
            webBrowserTask.Uri = new Uri("https://www.paypal.com/cgi-bin/webscr?cmd=_donations&business=developer%40mail%2eexample&lc=US&item_name=developer&currency_code=EUR&bn=PP%2dDonationsBF%3abtn_donateCC_LG%2egif%3aNonHosted");
            webBrowserTask.Show();
            donateBubbleText.Text = Localization.AppResources.thankYou;
        }

        private void donateBubble_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A tap on the donation bubble runs the same path as the donate button.
            DonateButton_Click(sender, e);
        }

        private void IntroButton_Click(object sender, EventArgs e)
        {
            // The slideshow starts before the window opens, so it is already running when it
            // becomes visible.
            intro.Play();
            radWindow.IsOpen = true;
        }

        private void ApplicationBarPlayButton_Click(object sender, EventArgs e)
        {
            // The playing flag picks the branch. Pausing stops the slideshow and shows the play
            // label and icon; playing restarts the timer, shows the pause label and icon, and sets
            // the flag here directly.
            if(intro.playing == true)
            {
                //pause
                intro.StopSlideShow();
                radWindow.ApplicationBarInfo.Buttons[0].Text = Localization.AppResources.play;
                radWindow.ApplicationBarInfo.Buttons[0].IconUri = new Uri("/Images/play.png", UriKind.Relative);
            }
            else
            {
                // play
                intro.playTimer.Start();
                radWindow.ApplicationBarInfo.Buttons[0].Text = Localization.AppResources.pause;
                radWindow.ApplicationBarInfo.Buttons[0].IconUri = new Uri("/Images/pause.png", UriKind.Relative);
                intro.playing = true;
            }
        }

        private void ApplicationBarCloseButton_Click(object sender, EventArgs e)
        {
            // Closing hides the window and also stops the slideshow, so it does not keep running
            // in the background.
            radWindow.IsOpen = false;
            intro.StopSlideShow();
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Clears the loading flag that the constructor raised, once the page has finished
            // loading.
            GlobalLoading.Instance.IsLoading = false;
        }
    }
}
