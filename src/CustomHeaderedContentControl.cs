/*
 * A user control that exposes a Message string, passing reads and writes straight through to the
 * Text of its message element.
 */
using System.Windows;
using System.Windows.Controls;

namespace BatteryStatus
{
    public partial class CustomHeaderedContentControl : UserControl
    {
        #region Properties
        /// <summary>
        /// Reading or setting Message before InitializeComponent has run would fail, since message
        /// is only assigned there.
        /// </summary>
        public string Message
        {
            get
            {
                return message.Text;
            }
            set
            {
                message.Text = value;
            }
        }
        #endregion
        #region Constructor
        public CustomHeaderedContentControl()
        {
            InitializeComponent();
        }
        #endregion
    }
}
