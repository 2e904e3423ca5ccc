/*
 * A text box that raises DelayTextChanged once typing pauses for DelayIntevalTextChanged
 * milliseconds. Each edit starts a one-shot thread-pool timer or restarts the pending one. When
 * the timer fires, the event is passed to the UI dispatcher and the timer is discarded, so the
 * next edit starts a fresh one. The ordinary TextChanged event still fires on every edit.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace BelraVex.ObmeRix.UI.OptionsPages.DontCheckFiles
{
    [ComVisible(false)]
    public class DelayTextBox : TextBox
    {
        /// <summary>
        /// The delay in milliseconds; it defaults to 0, which makes the timer fire as soon as it
        /// can.
        /// </summary>
        public static readonly DependencyProperty delayIntevalTextChangedProperty;

        private Timer DelayTimerTextChanged
        {
            get;
            set;
        }

        public int DelayIntevalTextChanged
        {
            get { return (int)GetValue(delayIntevalTextChangedProperty); }
            set { SetValue(delayIntevalTextChangedProperty, value); }
        }

        static DelayTextBox()
        {
            PropertyMetadata md = new PropertyMetadata(0);
            delayIntevalTextChangedProperty =
              DependencyProperty.Register("DelayIntevalTextChanged", typeof(int), typeof(DelayTextBox), md);
        }

        /// <summary>
        /// A period of -1 makes the timer fire only once. For example, with a 500 ms delay and
        /// edits at 0, 200 and 400 ms, DelayTextChanged fires once at about 900 ms. It carries the
        /// arguments of the edit at 0 ms, because they were given to the timer when it was created.
        /// </summary>
        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            if (DelayTimerTextChanged == null)
            {
                DelayTimerTextChanged = new Timer
                (
                    delayTimerData =>
                    {
                        // The timer callback runs on a pool thread, so the event is raised on the
                        // control's dispatcher thread.
                        Dispatcher.BeginInvoke(new Action(delegate
                                                   {
                                                       // Clearing the timer lets the next edit create a new one instead of
                                                       // restarting a disposed timer.
                                                       if (DelayTimerTextChanged != null)
                                                       {
                                                           DelayTimerTextChanged.Dispose();
                                                           DelayTimerTextChanged = null;
                                                       }

                                                       if (DelayTextChanged != null)
                                                       {
                                                           DelayTextChanged.Invoke
                                                               (this, delayTimerData as TextChangedEventArgs);
                                                       }
                                                   }));
                    },
                    e,
                    DelayIntevalTextChanged,
                    -1
                );
            }
            else
            {
                DelayTimerTextChanged.Change(DelayIntevalTextChanged, -1);
            }

            // The base call still raises the ordinary TextChanged event immediately.
            base.OnTextChanged(e);
            return;
        }

        public event TextChangedEventHandler DelayTextChanged;
    }
}
