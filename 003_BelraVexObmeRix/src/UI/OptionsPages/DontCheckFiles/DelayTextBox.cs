using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace BelraVex.ObmeRix.UI.OptionsPages.DontCheckFiles
{
    /// <summary>
    /// Class, inherited TextBox. That adds the property new - delay.
    /// </summary>
    [ComVisible(false)]
    public class DelayTextBox : TextBox
    {
        /// <summary>
        /// Declares a display property in order to use the extended features in WPF.
        /// </summary>
        public static readonly DependencyProperty delayIntevalTextChangedProperty = DependencyProperty.Register(
                "DelayIntevalTextChanged", typeof(int), typeof(DelayTextBox),
                new PropertyMetadata(0));

        /// <summary>
        /// A timer that is triggered and executed callback-function after the upload time.
        /// </summary>
        private Timer DelayTimerTextChanged
        {
            get;
            set;
        }

        /// <summary>
        /// Arguments of the most recent text change, passed to DelayTextChanged.
        /// </summary>
        private TextChangedEventArgs lastTextChangedArgs;

        /// <summary>
        /// Get or set value of delay in milliseconds for system event TextChanged.
        /// </summary>
        public int DelayIntevalTextChanged
        {
            get { return (int)GetValue(delayIntevalTextChangedProperty); }
            set { SetValue(delayIntevalTextChangedProperty, value); }
        }

        /// <summary>
        /// The class constructor.
        /// </summary>
        public DelayTextBox()
        {
        }

        /// <summary>
        /// A system event, which is called when changes textbox. A text change results timer.
        /// </summary>
        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            lastTextChangedArgs = e;
            // Not running a timer
            if (DelayTimerTextChanged == null)
            {
                // When text changes in texBox, launches a timer
                DelayTimerTextChanged = new Timer((delayTimerData) =>
                {
                // Send event to main thread
                Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // Dispose only in main thread
                        if (DelayTimerTextChanged != null)
                        {
                            DelayTimerTextChanged.Dispose();
                            // Clearing the field lets the next text change start a new timer.
                            DelayTimerTextChanged = null;
                        }
                        // The timer runs on a pool thread, so the event is marshalled to the UI
                        // thread through the Dispatcher.
                        if (DelayTextChanged != null)
                            DelayTextChanged(this, lastTextChangedArgs);
                    }));
                }, e, DelayIntevalTextChanged, Timeout.Infinite);
            }
            else
            { 
                // Transfer time timer for re-launch
                DelayTimerTextChanged.Change(DelayIntevalTextChanged, Timeout.Infinite);
            }
            // Base TextChanged still fires immediately for every change; only DelayTextChanged is
            // delayed.
            base.OnTextChanged(e);
        }

        /// <summary>
        /// Delay event is called only after the user ceases to type and the time has passed in {@link DelayTextBox.delayIntevalTextChangedProperty}
        /// </summary>
        public event TextChangedEventHandler DelayTextChanged;
    }
}
