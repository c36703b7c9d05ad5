/*
 * Drives the editor window with raw Win32 window messages, so the tests exercise the same key and
 * mouse handling a user would. Each test builds a new Advanced_Form. The helpers route every
 * message to whichever control holds focus: the editor, or its completion list while that list has
 * the keyboard. Type turns a string into key-down, char and key-up messages, and Click presses on
 * a list item. The facts then check the text, the caret position and whether the list is shown.
 * Tests run one at a time because the editor's typing state is static and shared.
 */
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

        /// <summary>
        /// xUnit creates a new class instance for every test, so each test gets its own window and
        /// freshly reset static state.
        /// </summary>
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
            // Showing the form and pumping messages creates the window handles that Send and the
            // focus checks rely on.
            form.Show();
            Application.DoEvents();
            // Single throws unless the form holds exactly one editor, which stops the test at
            // setup.
            editor = form.Controls.OfType<ACHTMLTags>().Single();
            // Focus matters here, because Key sends each key to whichever control is focused.
            editor.Focus();
            Application.DoEvents();
        }

        public void Dispose()
        {
            // Disposing closes the window, so the next test's form is the only one open.
            form.Dispose();
        }

        private ListBox Popup
        {
            get { return editor.CodeCompleteBox; }
        }

        /// <summary>
        /// Calls the protected WndProc through reflection, so the message is handled at once rather
        /// than queued. DoEvents then runs anything the handler posted, such as focus changes.
        /// </summary>
        private static void Send(Control control, int msg, int wParam, int lParam)
        {
            Message m = Message.Create(control.Handle, msg, (IntPtr)wParam, (IntPtr)lParam);
            typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { m });
            Application.DoEvents();
        }

        private Control Focused()
        {
            // The list holds focus while it is open; otherwise the editor does.
            return Popup.Focused ? (Control)Popup : editor;
        }

        private void Key(Keys key, char ch)
        {
            // 0x100 is WM_KEYDOWN and 0x102 is WM_CHAR. Both go to the control that was focused
            // before the key.
            Control target = Focused();
            Send(target, 0x100, (int)key, 0);
            // Navigation keys such as Left and Down pass '\0', so they send no WM_CHAR, as on a
            // real keyboard.
            if (ch != '\0')
                Send(target, 0x102, ch, 0);
            // Focus is read again for WM_KEYUP (0x101) because the key-down may have moved it, for
            // example when Escape hands the keyboard back to the editor.
            Send(Focused(), 0x101, (int)key, 0);
        }

        private void Type(string text)
        {
            // Letters, digits and control characters map to their key code by upper-casing: 't'
            // gives Keys.T, '\r' gives Keys.Enter, '\x1b' gives Keys.Escape and '\b' gives
            // Keys.Back. Punctuation such as '<' or '(' uses Keys.OemPeriod as its key code and
            // relies on WM_CHAR to carry the real character.
            foreach (char ch in text)
                Key(char.IsLetterOrDigit(ch) || ch <= ' ' ? (Keys)char.ToUpper(ch) : Keys.OemPeriod, ch);
        }

        private void Click(int index)
        {
            // Offsets of 5 across and 3 down put the press inside the item's rectangle rather than
            // on its edge.
            Rectangle r = Popup.GetItemRectangle(index);
            // 0x201 is WM_LBUTTONDOWN and wParam 1 is MK_LBUTTON. lParam packs y in the high word
            // and x in the low word.
            Send(Popup, 0x201, 1, (r.Y + 3) << 16 | (r.X + 5));
            Send(Popup, 0x202, 0, (r.Y + 3) << 16 | (r.X + 5));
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
        public void ALowercaseLetterOpensThePopupOfItsKeywords()
        {
            Type("<t");
            Assert.True(editor.Controls.Contains(Popup));
            Assert.Equal(editor.KeywordsList.Where(k => k.StartsWith("t")), Popup.Items.Cast<string>());
            Assert.Equal("title", Popup.SelectedItem);
            Assert.Equal(editor.getWidth(), Popup.Width);
            Assert.True(Popup.Top > editor.GetPositionFromCharIndex(1).Y);
            Type("a");
            Assert.Equal("<ta", editor.Text);
            Assert.Equal("table", Popup.SelectedItem);
            Type("\x1bzT");
            Assert.False(editor.Controls.Contains(Popup));
            Assert.Equal("<tazT", editor.Text);
        }

        [Fact]
        public void GetHeightGrowsWithTheItems()
        {
            // The expected heights are fixed values for 0, 3 and 16 list items.
            Assert.Equal(9, editor.getHeight());
            Popup.Items.AddRange(new object[] { "a", "b", "c" });
            Assert.Equal(49, editor.getHeight());
            Popup.Items.AddRange(Enumerable.Range(0, 13).Select(i => (object)i.ToString()).ToArray());
            Assert.Equal(219, editor.getHeight());
        }

        [Fact]
        public void ThePopupGoesAboveTheCaretNearTheBottomEdge()
        {
            // Twenty-one newlines put the caret near the bottom edge, where the list must open
            // above the caret.
            editor.Text = new string('\n', 21);
            editor.SelectionStart = 21;
            Type("t");
            Assert.True(Popup.Top < editor.GetPositionFromCharIndex(21).Y);
        }

        [Fact]
        public void EnterPutsInTheRestOfTheSelectedKeyword()
        {
            Type("<ta\r");
            Assert.Equal("<table", editor.Text);
            Assert.Equal(6, editor.SelectionStart);
            Assert.False(editor.Controls.Contains(Popup));
            Type(" padd\r");
            Assert.Equal("<table padding", editor.Text);
            Type(" tz\r");
            Assert.Equal("<table padding tz", editor.Text);
            Assert.False(editor.Controls.Contains(Popup));
        }

        [Fact]
        public void AClickOnAnItemAcceptsIt()
        {
            Type("<t");
            Click(1);
            Assert.Equal("<table", editor.Text);
            Assert.Equal(6, editor.SelectionStart);
            Type(" tz");
            Click(1);
            Assert.Equal("<table tz", editor.Text);
            Assert.False(editor.Controls.Contains(Popup));
        }

        [Fact]
        public void GreaterThanInThePopupCompletesTheTypedTag()
        {
            // '>' accepts the selected "title" and adds its end tag, leaving the caret at 7,
            // between the two tags.
            Type("<t>");
            Assert.Equal("<title></title>", editor.Text);
            Assert.Equal(7, editor.SelectionStart);
            editor.Text = "";
            Type("<img src=\"a\">");
            Assert.DoesNotContain("</i>", editor.Text);
            editor.Text = "";
            Type("<si>");
            Assert.Equal("<si>", editor.Text);
            editor.Text = "";
            Type("<tbody>");
            Assert.Equal("<tbody>", editor.Text);
            editor.Text = "";
            Type("<bo>");
            Assert.Equal("<body></body>", editor.Text);
        }

        [Fact]
        public void GreaterThanAfterATagNameAddsItsEndTag()
        {
            // Escape closes the list first, so '>' reaches the editor, which adds the matching end
            // tag.
            Type("<b\x1b>");
            Assert.Equal("<b></b>", editor.Text);
            Assert.Equal(3, editor.SelectionStart);
            Type("<li\x1b>");
            Assert.Equal("<b><li></b>", editor.Text);
            editor.Text = "";
            // '(' inserts its partner, giving "(<b)". The two Left keys move the caret back to
            // just after '(', so the '>' lands there and no end tag is added.
            Type("(<b\x1b");
            Key(Keys.Left, '\0');
            Key(Keys.Left, '\0');
            Type(">");
            Assert.Equal("(><b)", editor.Text);
        }

        [Fact]
        public void AClosingTagGetsNoSecondEndTag()
        {
            Type("</b\x1b><i\x1b>");
            Assert.Equal("</b><i></i>", editor.Text);
        }

        [Fact]
        public void BracketsAndQuotesGetTheirPartner()
        {
            Type("([\"')");
            // Each opener inserts its partner after the caret. The final ')' is typed as plain
            // text inside the quotes, leaving the caret at 5.
            Assert.Equal("([\"')'\"])", editor.Text);
            Assert.Equal(5, editor.SelectionStart);
        }

        [Fact]
        public void ThePopupClosesAndTheEditorTakesTheKeysBack()
        {
            Type("t,(");
            Assert.Equal("t,()", editor.Text);
            Type("t");
            Key(Keys.Left, '\0');
            Assert.False(editor.Controls.Contains(Popup));
            Type("t");
            // Presses at x 300, y 5 in the editor, away from the list, which must close it.
            Send(editor, 0x201, 1, 5 << 16 | 300);
            Send(editor, 0x202, 0, 5 << 16 | 300);
            Assert.False(editor.Controls.Contains(Popup));
            Type("t");
            editor.Text = "";
            Assert.False(editor.Controls.Contains(Popup));
            // Sixty lines let the editor scroll, and scrolling while the list is open must close
            // it.
            editor.Text = new string('\n', 60);
            editor.SelectionStart = 0;
            Type("t");
            editor.SelectionStart = 60;
            editor.ScrollToCaret();
            Application.DoEvents();
            Assert.False(editor.Controls.Contains(Popup));
            Type("(");
            Assert.Contains("()", editor.Text);
        }

        [Fact]
        public void ClosingThePopupGivesTheKeyboardBackToTheEditor()
        {
            // Escape closes the list that 't' opened, so both '(' reach the editor and each gets
            // its ')'.
            Type("t\x1b((");
            Assert.Equal("t(())", editor.Text);
            Assert.Equal(3, editor.SelectionStart);
            editor.Text = "";
            Type("<t");
            // Three Down keys move the selection three items down; the assertion below expects
            // that item to be "th".
            Key(Keys.Down, '\0');
            Key(Keys.Down, '\0');
            Key(Keys.Down, '\0');
            // Enter accepts "th" and '>' adds "</th>". After "y", Enter inserts a newline. The
            // closing "</p>" gets no end tag, which leaves the caret at 10.
            Type("\r>y\r</p\x1b>");
            Assert.Equal("<th>y\n</p></th>", editor.Text);
            Assert.Equal(10, editor.SelectionStart);
        }

        [Fact]
        public void SpaceInThePopupIsTyped()
        {
            Type("<div class");
            Assert.Equal("<div class", editor.Text);
        }

        [Fact]
        public void BackspaceHandsTheKeyboardBackAndTrimsTheTagName()
        {
            // Backspace with the list open must hand focus back to the editor while the list stays
            // and the 't' remains.
            Type("t\b");
            Assert.True(editor.Focused && editor.Controls.Contains(Popup));
            Assert.Equal("t", editor.Text);
            editor.Text = "";
            // Escape and Backspace remove the 'x', so "iv" completes the name "div" before '>'
            // adds its end tag.
            Type("<dx\x1b\biv\x1b>");
            Assert.Equal("<div></div>", editor.Text);
            Assert.Equal(5, editor.SelectionStart);
        }
    }
}
