/*
 * Provides a single shared console page, created when the type is first used, which other code
 * writes to through the OnOutput delegate. The clear button empties the text box.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Schema;
using System.CodeDom.Compiler;
using System.Windows.Markup;
using System.Windows.Media.Animation;


namespace DrataZo.Xaml
{
    /// <summary>
    /// Interaction logic for DebugConsole.xaml
    /// </summary>
    public partial class DebugConsole : Page
    {
        private static DebugConsole s_instance;
        static DebugConsole()
        {
            // Builds a WPF element on first use of the type, so that first use must happen on a UI
            // thread.
            s_instance = new DebugConsole();
        }

        public DebugConsole()
        {
            InitializeComponent();
        }

        private void OnOutput_InternalMethod(string sender, string statement)
        {
            // Each call appends one line, for example ("Net", "ok") appends "Net: ok\n".
            OutputTextBox.Text += sender + ": " + statement + "\n";
        }

        public static DebugConsole Instance { get { return s_instance;} }

        public Action<string,string> OnOutput
        {
            get { return OnOutput_InternalMethod; }
        }

        private void ClearButton_Click(object sender, RoutedEventArgs e)
        {
            OutputTextBox.Clear();
        }
    }
}
