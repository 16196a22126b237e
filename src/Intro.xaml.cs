using System;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace BatteryStatus
{
    /// <summary>
    /// The intro slideshow that About opens in its window: one slide after the other on each tick
    /// of playTimer, from the first again after the last.
    /// </summary>
    public partial class Intro : UserControl
    {
        private static readonly string[] slides = { "/Images/Intro/1.png", "/Images/Intro/2.png", "/Images/Intro/3.png", "/Images/Intro/4.png" };
        private int current;

        public DispatcherTimer playTimer = new DispatcherTimer();
        public bool playing;

        public Intro()
        {
            InitializeComponent();
            playTimer.Interval = TimeSpan.FromSeconds(3);
            playTimer.Tick += playTimer_Tick;
        }

        /// <summary>
        /// Starts from the first slide.
        /// </summary>
        public void Play()
        {
            current = 0;
            showSlide();
            playTimer.Start();
            playing = true;
        }

        public void StopSlideShow()
        {
            playTimer.Stop();
            playing = false;
        }

        private void playTimer_Tick(object sender, EventArgs e)
        {
            current = (current + 1) % slides.Length;
            showSlide();
        }

        private void showSlide()
        {
            slide.Source = new BitmapImage(new Uri(slides[current], UriKind.Relative));
        }
    }
}
