using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AutoCompleteHTMLTags_CSharp;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AutoCompleteHTMLTags_CSharp.Tests
{
    /// <summary>
    /// Types into the editor of the window that Program opens, as a keyboard does (../shared/TESTING.md).
    /// </summary>
    public class EditorTests : IDisposable
    {
        private Advanced_Form form;
        private ACHTMLTags editor;

        public EditorTests()
        {
            // The typing state is static: set it as a fresh start has it.
            ACHTMLTags.EnteredKey = "";
            ACHTMLTags.EnteredString = "";
            ACHTMLTags.Is_LessThanKeyPressed = false;
            ACHTMLTags.Is_GreaterThanKeyPressed = false;
            ACHTMLTags.Is_AutoCompleteCharacterPressed = false;
            ACHTMLTags.isCodeCompleteBoxAdded = false;
            form = new Advanced_Form();
            form.Show();
            Application.DoEvents();
            editor = form.Controls.OfType<ACHTMLTags>().Single();
            editor.Focus();
            Application.DoEvents();
        }

        public void Dispose()
        {
            form.Dispose();
        }

        private ListBox Popup
        {
            get { return editor.CodeCompleteBox; }
        }

        private static void Send(Control control, int msg, int wParam, int lParam)
        {
            Message m = Message.Create(control.Handle, msg, (IntPtr)wParam, (IntPtr)lParam);
            typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { m });
            Application.DoEvents();
        }

        private Control Focused()
        {
            return Popup.Focused ? (Control)Popup : editor;
        }

        private void Key(Keys key, char ch)
        {
            Control target = Focused();
            Send(target, 0x100, (int)key, 0);
            if (ch != '\0')
                Send(target, 0x102, ch, 0);
            Send(Focused(), 0x101, (int)key, 0);
        }

        private void Type(string text)
        {
            foreach (char ch in text)
                Key(char.IsLetterOrDigit(ch) || ch <= ' ' ? (Keys)char.ToUpper(ch) : Keys.OemPeriod, ch);
        }

        [Fact]
        public void StartOpensTheWindowWithTheFormsLists()
        {
            Assert.Equal("Advanced AutoComplete HTML Tags", form.Text);
            Assert.Contains(form.Controls.OfType<Panel>().Single().Controls.OfType<Label>(), l => l.Text == "Type HTML Program in following RichTextBox");
            Assert.Equal(DockStyle.Fill, editor.Dock);
            Type("s");
            Assert.True(Popup.Visible && editor.Controls.Contains(Popup));
            Assert.Contains("size", Popup.Items.Cast<string>());
        }

        [Fact]
        public void ClosingThePopupGivesTheKeyboardBackToTheEditor()
        {
            Type("t\x1b((");
            Assert.Equal("t(())", editor.Text);
            Assert.Equal(3, editor.SelectionStart);
            editor.Text = "";
            Type("<t");
            Key(Keys.Down, '\0');
            Key(Keys.Down, '\0');
            Key(Keys.Down, '\0');
            Type("\r>y\r</p\x1b>");
            Assert.Equal("<th>y\n</p></th>", editor.Text);
            Assert.Equal(10, editor.SelectionStart);
            editor.Text = "";
            Type("<b\x1b></b\x1b>");
            Assert.Equal("<b></b></b>", editor.Text);
        }

        [Fact]
        public void GreaterThanInThePopupCompletesTheTypedTag()
        {
            Type("<t>");
            Assert.Equal("<title></title>", editor.Text);
            Assert.Equal(7, editor.SelectionStart);
            editor.Text = "";
            Type("<img src=\"a\">");
            Assert.DoesNotContain("</i>", editor.Text);
        }

        [Fact]
        public void SpaceInThePopupIsTyped()
        {
            Type("<div class");
            Assert.Equal("<div class", editor.Text);
        }

        [Fact]
        public void BackspaceInTheEditorTrimsTheTagName()
        {
            Type("<dx\x1b\biv\x1b>");
            Assert.Equal("<div></div>", editor.Text);
            Assert.Equal(5, editor.SelectionStart);
        }
    }
}
