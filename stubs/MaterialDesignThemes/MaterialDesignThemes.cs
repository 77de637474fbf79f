// Stand-in for the MaterialDesignThemes package (not served by the NuGet registry here): only the
// xmlns, HintAssist.Hint, Snackbar and SnackbarMessageQueue that After's windows use.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;

[assembly: XmlnsDefinition("http://materialdesigninxaml.net/winfx/xaml/themes", "MaterialDesignThemes.Wpf")]

namespace MaterialDesignThemes.Wpf
{
    /// <summary>
    /// Hint: the text shown inside a TextBox, PasswordBox or ComboBox while it is empty.
    /// </summary>
    public static class HintAssist
    {
        public static readonly DependencyProperty HintProperty = DependencyProperty.RegisterAttached(
            "Hint", typeof(object), typeof(HintAssist), new PropertyMetadata(null, OnHintChanged));

        public static object GetHint(DependencyObject element) { return element.GetValue(HintProperty); }

        public static void SetHint(DependencyObject element, object value) { element.SetValue(HintProperty, value); }

        private static void OnHintChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is TextBox textBox) textBox.TextChanged += (s, a) => ShowHint(textBox, textBox.Text == "");
            else if (d is PasswordBox passwordBox) passwordBox.PasswordChanged += (s, a) => ShowHint(passwordBox, passwordBox.Password == "");
            else if (d is ComboBox comboBox) comboBox.SelectionChanged += (s, a) => ShowHint(comboBox, comboBox.SelectedItem == null);
            else return;
            ShowHint((Control)d, true);
        }

        private static void ShowHint(Control control, bool empty)
        {
            if (!empty)
            {
                control.ClearValue(Control.BackgroundProperty);
                return;
            }
            var text = new TextBlock { Text = Convert.ToString(GetHint(control)), Foreground = Brushes.Gray, Margin = new Thickness(4, 0, 0, 0) };
            control.Background = new VisualBrush(text) { Stretch = Stretch.None, AlignmentX = AlignmentX.Left };
        }
    }

    /// <summary>
    /// Shows the messages of its MessageQueue one after another, and is hidden while it has none.
    /// </summary>
    public class Snackbar : Label
    {
        public static readonly DependencyProperty MessageQueueProperty = DependencyProperty.Register(
            "MessageQueue", typeof(SnackbarMessageQueue), typeof(Snackbar),
            new PropertyMetadata(null, (d, e) => ((SnackbarMessageQueue)e.NewValue)?.Attach((Snackbar)d)));

        public Snackbar()
        {
            Visibility = Visibility.Collapsed;
            Background = Brushes.DimGray;
            Foreground = Brushes.White;
        }

        public SnackbarMessageQueue MessageQueue
        {
            get { return (SnackbarMessageQueue)GetValue(MessageQueueProperty); }
            set { SetValue(MessageQueueProperty, value); }
        }
    }

    /// <summary>
    /// Messages waiting for a Snackbar, each shown for the given duration. Enqueue may be called from any thread.
    /// </summary>
    public class SnackbarMessageQueue
    {
        private readonly Queue<object> messages = new Queue<object>();
        private readonly TimeSpan duration;
        private Snackbar snackbar;
        private DispatcherTimer timer;

        public SnackbarMessageQueue(TimeSpan messageDuration)
        {
            duration = messageDuration;
        }

        public void Enqueue(object content)
        {
            lock (messages) messages.Enqueue(content);
            snackbar?.Dispatcher.BeginInvoke(new Action(ShowWhenIdle));
        }

        internal void Attach(Snackbar owner)
        {
            snackbar = owner;
            timer = new DispatcherTimer(DispatcherPriority.Normal, owner.Dispatcher) { Interval = duration };
            timer.Tick += (s, e) => ShowNext();
            ShowWhenIdle();
        }

        private void ShowWhenIdle()
        {
            if (!timer.IsEnabled) ShowNext();
        }

        // Runs on the snackbar's thread; a queue that the snackbar has since replaced leaves it alone.
        private void ShowNext()
        {
            timer.Stop();
            if (snackbar.MessageQueue != this) return;
            object message = null;
            lock (messages) if (messages.Count > 0) message = messages.Dequeue();
            snackbar.Content = message;
            snackbar.Visibility = message == null ? Visibility.Collapsed : Visibility.Visible;
            if (message != null) timer.Start();
        }
    }
}
