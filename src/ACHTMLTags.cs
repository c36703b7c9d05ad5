/*
 * Extends RichTextBox into an HTML editor that closes brackets and quotes, pops up matching
 * keywords after a typed letter, and adds the end tag when a known start tag is closed with '>'.
 * Each character typed in the editor goes from OnKeyPress to ProcessAutoCompleteHTMLTags. That
 * method inserts bracket partners, gathers the tag name and calls ProcessCodeCompletionAction to
 * fill, place and focus the list box. While the list box has focus, its own key and click handlers
 * type into the editor, insert the rest of the chosen word and remove the list box, and
 * OnControlRemoved then refocuses the editor. Typing state lives in static fields that every
 * instance shares.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

namespace AutoCompleteHTMLTags_CSharp
{
     /// <summary>
     /// Class library is designed to have an AutoComplete HTML Tags control derived from RichTextBox Class. This Control has the following features.
     /// 1. 	Has all the features of a .NET RichTextBox.
     /// 2. 	URL Links will be shown in a different color with underline.
     /// 3.     If user typed 1st character of HTML Start Tag, then a list box will show 
     ///        next available tag name starting with entered characters.
     /// </summary>
    public class ACHTMLTags : RichTextBox
    {

        /// <summary>
        /// Text typed since the popup opened. ProcessCodeCompletionAction sets it to the letter
        /// that opened the popup, and the list box's KeyPress handler extends it. Accepting an item
        /// removes this text from the item's front, e.g. "ta" with "table" leaves "ble". Most
        /// closing paths empty it.
        /// </summary>
        public static string EnteredKey = "";
        /// <summary>
        /// Tag name gathered after '&lt;'. It holds the letters and digits typed in the editor,
        /// plus every character typed while the popup is open. When no space came first, it becomes
        /// the whole accepted item. At '&gt;' it is compared exactly against tagslist to decide
        /// whether an end tag is added. Backspace in OnKeyUp drops its last character.
        /// </summary>
        public static string EnteredString = "";
        /// <summary>
        /// True from '&lt;' until a space or the '&gt;' that ends the tag. Only while it is set are
        /// letters and digits typed in the editor appended to EnteredString, and only then does '/'
        /// mark a closing tag.
        /// </summary>
        public static bool Is_LessThanKeyPressed = false;
        /// <summary>
        /// Set when '&gt;' ends a start tag; the editor's space handler reads it only to clear it.
        /// </summary>
        public static bool Is_GreaterThanKeyPressed = false;
        /// <summary>
        /// Set whenever a closing bracket or quote was inserted automatically; the next arrow key
        /// keeps EnteredString and clears it.
        /// </summary>
        public static bool Is_AutoCompleteCharacterPressed = false;
        public static string CompleteBox_EnteredString = "";
        /// <summary>
        /// The popup list, one per control. ProcessCodeCompletionAction fills it and adds it to
        /// this control's Controls, and the closing handlers remove it again. As a child of the
        /// editor, its Location is in the editor's client coordinates.
        /// </summary>
        public ListBox CodeCompleteBox = new ListBox();
        /// <summary>
        /// Backing values for the popup colors. Because they are static, a color set on one control
        /// is what every control's getter returns, though the setter recolors only that control's
        /// own list box.
        /// </summary>
        public static Color backcolor = SystemColors.Window;
        public static Color forecolor = Color.Black;
        /// <summary>
        /// Set by a space typed in the editor and by '/' inside a tag. While it is set, accepting a
        /// popup item does not replace EnteredString with the item. Arrow keys, Enter, Escape and
        /// Backspace in the editor, '&lt;', and a '&gt;' ending a start tag clear it.
        /// </summary>
        public bool Is_SpaceBarKeyPressed = false;
        /// <summary>
        /// Set by '/' inside a tag. The next '&gt;' reaching the editor then closes an end tag
        /// without adding another one, and that '&gt;' resets the flag.
        /// </summary>
        public bool Is_TagClosedKeyPressed = false;
        /// <summary>
        /// Static flag for the popup being shown. ProcessCodeCompletionAction sets it, and it is
        /// cleared only there and in the paths that reject a non-matching selection. Most closing
        /// handlers therefore run their removal whether or not the list box is still attached.
        /// </summary>
        public static bool isCodeCompleteBoxAdded = false;
        /// <summary>
        /// Candidates for the popup. An entry appears when it starts with the typed text, compared
        /// by String.StartsWith, which is case-sensitive. Its untyped rest is inserted as written,
        /// trailing spaces included.
        /// </summary>
        public string[] keywordslist = { "html","head","title","body","h1","h2","h3","h4","h5","h6",
        "b","u","i","sub","sup","center","strike","font","p","style","pre","marquee","ul","ol","a",
        "img","table","tr","th","td","frameset","iframe","form","input","button","textarea","select","div",
        "fieldset","span","strong","em","big","small"};

        /// <summary>
        /// Names that get an end tag. Unlike the keywords, a name must equal the gathered text
        /// exactly: "table" gets "&lt;/table&gt;" but "tab" gets nothing. The popup's '&gt;' also
        /// needs the selected item to be in this list.
        /// </summary>
        public string[] tagslist = { "html","head","title","body","h1","h2","h3","h4","h5","h6",
        "b","u","i","sub","sup","center","strike","font","p","style","pre","marquee","ul","ol","a",
        "img","table","tr","th","td","frameset","iframe","form","input","button","textarea","select","div",
        "fieldset","span","strong","em","big","small"};
        /// <summary>
        /// Only wires the popup's handlers. The list box is not added to Controls until a letter
        /// finds a matching keyword, and it keeps its default colors until the color properties are
        /// set.
        /// </summary>
        public ACHTMLTags()
        {
            CodeCompleteBox.BorderStyle = BorderStyle.Fixed3D;
            CodeCompleteBox.KeyDown += new KeyEventHandler(CodeCompleteBox_KeyDown);
            CodeCompleteBox.KeyPress += new KeyPressEventHandler(CodeCompleteBox_KeyPress);
            CodeCompleteBox.MouseClick += new MouseEventHandler(CodeCompleteBox_MouseClick);
        }

        /// <summary>
        /// Gets and sets the BackColor of the CodeCompleteList Box.
        /// </summary>
        public Color CodeCompleBackColor
        {
            get
            {
                return backcolor;
            }
            set
            {
                backcolor = value;
                CodeCompleteBox.BackColor = value;
                this.Invalidate();
            }
        }
        /// <summary>
        /// Gets and sets the ForeColor of the CodeCompleteList Box.
        /// </summary>
        public Color CodeCompleForeColor
        {
            get
            {
                return forecolor;
            }
            set
            {
                forecolor = value;
                CodeCompleteBox.ForeColor = value;
                this.Invalidate();
            }
        }
        /// <summary>
        /// This function returns the x, y points of the character position in RichTextBox text.
        /// </summary>
        /// <returns></returns>
        public Point getXYPoints()
        {
            // GetPositionFromCharIndex gives the caret's top-left in client coordinates. Adding
            // the truncated font size plus 10 puts the popup below the line, e.g. a 9.75-point
            // font and caret Y 20 give Y 39.
            Point pt = GetPositionFromCharIndex(this.SelectionStart);
            pt.Y = pt.Y + (int)this.Font.Size + 10;
            // Near the bottom the popup flips above the caret. With Height 400, popup height 58
            // and Y 379, 379 exceeds 342, so Y becomes 379 - 58 - 9 - 10 = 302. The popup's Size
            // must already be set, as ProcessCodeCompletionAction does before calling this.
            if (pt.Y > this.Height - CodeCompleteBox.Height)
                pt.Y = (pt.Y) - (CodeCompleteBox.Height) - (int)this.Font.Size - 10;
            return pt;
        }

        /// <summary>
        /// This function returns the width of the CodeCompleteList Box. 
        /// </summary>
        /// <returns></returns>
        public int getWidth()
        {

            // Width follows the items in order. An item of up to 5 characters sets it to 160 and
            // one of up to 10 sets it to 200, discarding what came before, while longer items add
            // 2 or 4 pixels per character. Example: "background", "background-color",
            // "background-image" in that order give 200, then 232, then 264. An empty list keeps
            // 100.
            int total = 100;

            foreach (string str in CodeCompleteBox.Items)
            {
                if (str.Length <= 5)
                    total = 160;
                else if (str.Length <= 10)
                    total = 200;
                else if (str.Length <= 20)
                    total += (str.Length) * 2;
                else
                    total += (str.Length) * 4;
            }
            return total;
        }
        /// <summary>
        /// Thhis function returns the Height of the CodeCompleteList Box.
        /// </summary>
        /// <returns></returns>
        public int getHeight()
        {
            // Height is 10, plus 10 pixels per item, plus the truncated font size, for 1 to 15
            // items. With no items it is just the font size, and beyond 15 items it is a fixed 210
            // plus the font size. Example: 3 items with a 9.75-point font give 10 + 30 + 9 = 49,
            // and ProcessCodeCompletionAction adds the font size again for 58.
            int height = 10;
            int CharacterHeight = (int)this.Font.Size;
            int ItemsCount = CodeCompleteBox.Items.Count;
            switch (ItemsCount)
            {
                case 0:
                    height = CharacterHeight;
                    break;
                case 1:
                    height += 10 + CharacterHeight;
                    break;
                case 2:
                    height += 20 + CharacterHeight;
                    break;
                case 3:
                    height += 30 + CharacterHeight;
                    break;
                case 4:
                    height += 40 + CharacterHeight;
                    break;
                case 5:
                    height += 50 + CharacterHeight;
                    break;
                case 6:
                    height += 60 + CharacterHeight;
                    break;
                case 7:
                    height += 70 + CharacterHeight;
                    break;
                case 8:
                    height += 80 + CharacterHeight;
                    break;
                case 9:
                    height += 90 + CharacterHeight;
                    break;
                case 10:
                    height += 100 + CharacterHeight;
                    break;
                case 11:
                    height += 110 + CharacterHeight;
                    break;
                case 12:
                    height += 120 + CharacterHeight;
                    break;
                case 13:
                    height += 130 + CharacterHeight;
                    break;
                case 14:
                    height += 140 + CharacterHeight;
                    break;
                case 15:
                    height += 150 + CharacterHeight;
                    break;
                default:
                    height += 200 + CharacterHeight;
                    break;
            }
            return height;
        }

        /// <summary>
        /// Gets/ Sets the list of keywords which will be used for code completion list box.
        /// </summary>
        public string[] KeywordsList
        {
            get
            {
                return keywordslist;
            }
            set
            {
                // The array is stored by reference, so later changes to the caller's array show in
                // the popup. The list is read each time a letter opens the popup.
                keywordslist = value;
                this.Invalidate();
            }
        }
        /// <summary>
        /// Gets/ Sets the list of HTML tags which are used for Auto-complete endtag feature with closed brackets.
        /// </summary>
        public string[] HTMLTagsList
        {
            get
            {
                return tagslist;
            }
            set
            {
                // Read by both '>' paths: the editor's end-tag insertion and the popup's '>'
                // completion.
                tagslist = value;
                this.Invalidate();
            }
        }
        /// <summary>
        /// This function AutoCompletes the (, [, ", and ' HTML Special Characters.
        /// </summary>
        /// <param name="s"></param>
        public void ProcessAutoCompleteBrackets(string s)
        {
            // Each case inserts the partner at the caret and puts the caret back in front of it.
            // The control adds the typed character itself after KeyPress returns, so it lands
            // before the partner. Example: "a" with caret 1 and "(" typed becomes "a)", then "a()"
            // with the caret between. Any other string changes nothing.
            int strlength = this.SelectionStart;
            switch (s)
            {
                case "(":
                    this.Text = this.Text.Insert(strlength, ")");
                    this.SelectionStart = strlength;
                    this.ScrollToCaret();
                    Is_AutoCompleteCharacterPressed = true;
                    break;
                case "[":
                    this.Text = this.Text.Insert(strlength, "]");
                    this.SelectionStart = strlength;
                    this.ScrollToCaret();
                    Is_AutoCompleteCharacterPressed = true;
                    break;
                case @"""":
                    Is_AutoCompleteCharacterPressed = true;
                    this.Text = this.Text.Insert(strlength, "\"");
                    this.SelectionStart = strlength;
                    this.ScrollToCaret();
                    break;
                case "'":
                    this.Text = this.Text.Insert(strlength, "'");
                    this.SelectionStart = strlength;
                    this.ScrollToCaret();
                    Is_AutoCompleteCharacterPressed = true;
                    break;
            }
        }

        /// <summary>
        /// This function AutoCompletes the End HTML Tag while start tag is already have. 
        /// </summary>
        /// <param name="ch"></param>
        public void ProcessAutoCompleteHTMLTags(string ch)
        {
            // Bracket partners are handled first for every key, before the tag logic below.
            ProcessAutoCompleteBrackets(ch);
            if (ch == "<")
            {
                // A new '<' starts a fresh tag name and forgets any earlier space.
                Is_LessThanKeyPressed = true;
                Is_SpaceBarKeyPressed = false;
                EnteredString = "";
            }
            else if (ch == ">")
            {

                // A '>' after '/' closes an end tag, so no new end tag is added and the flag is
                // reset for the next tag.
                if (!Is_TagClosedKeyPressed)
                {
                    Is_GreaterThanKeyPressed = true;
                    Is_SpaceBarKeyPressed = false;
                    int strlength = this.SelectionStart;
                    // Looks for an exact match of the gathered name. A gathered "b" inserts "</b>"
                    // at the caret and empties the name, while a name not in tagslist, such as
                    // "bx", gets nothing.
                    for (int i = 0; i < tagslist.Length; i++)
                    {
                        if (EnteredString == tagslist[i])
                        {
                            this.Text = this.Text.Insert(strlength, "</" + tagslist[i] + ">");
                            this.SelectionStart += strlength;
                            EnteredString = "";
                        }
                    }
                    // The tag is over, so later editor letters no longer extend EnteredString
                    // until the next '<'.
                    Is_LessThanKeyPressed = false;
                }
                else
                    Is_TagClosedKeyPressed = false;
            }
            else
            {
                // Only letters a–z, A–Z and digits join the tag name. The loops compare the key
                // with each candidate and match at most once, so "H" appends "H" and "-" appends
                // nothing.
                if (Is_LessThanKeyPressed)
                {
                    for (char c = 'a'; c <= 'z'; c++)
                    {
                        if (c.ToString() == ch)
                            EnteredString += ch;
                        else if (c.ToString().ToUpper() == ch)
                            EnteredString += ch;
                    }
                    for (int j = 0; j <= 9; j++)
                    {
                        if (j.ToString() == ch)
                            EnteredString += ch;
                    }
                }
                // Every key other than '<' and '>' reaches the popup logic, which opens the list
                // only for letters; other keys just set EnteredKey to themselves.
                ProcessCodeCompletionAction(ch);
            }
            if (Is_LessThanKeyPressed)
            {
                // '/' inside a tag marks an end tag: the next '>' in the editor adds nothing, and
                // the name is emptied. This runs after the key has also passed through the popup
                // logic above.
                if (ch == "/")
                {
                    Is_TagClosedKeyPressed = true;
                    Is_SpaceBarKeyPressed = true;
                    EnteredString = "";
                }
            }
        }

        /// <summary>
        /// This function AutoCompletes the KeywordsCollection to the CodeCompleteBox items.
        /// </summary>
        /// <param name="key"></param>
        public void ProcessCodeCompletionAction(string key)
        {
            // EnteredKey restarts from this single key, and the list box's KeyPress handler
            // extends it afterwards.
            EnteredKey = "";
            EnteredKey += key;
            // The loop only finds which letter the key is. Keys that are not letters match no
            // iteration and leave the popup untouched.
            for (char ch = 'a'; ch <= 'z'; ch++)
            {
                if (key == ch.ToString())
                {
                    // The items are cleared before refilling, so the list holds only keywords
                    // starting with this key, in keywordslist order.
                    CodeCompleteBox.Items.Clear();
                    foreach (string item in keywordslist)
                    {
                        if (item.StartsWith(EnteredKey))
                            CodeCompleteBox.Items.Add(item);
                    }
                    // The second pass stops at the first match and selects it. It sizes the popup
                    // before placing it, since getXYPoints reads its Height. Focus moves to the
                    // list box, so the following keys reach its handlers, while the letter that
                    // opened it is still typed into the editor.
                    foreach (string item in keywordslist)
                    {
                        if (item.StartsWith(EnteredKey))
                        {
                            CodeCompleteBox.SelectedItem = item;
                            CodeCompleteBox.Cursor = Cursors.Default;
                            CodeCompleteBox.Size = new Size(getWidth(), getHeight() + (int)this.Font.Size);
                            CodeCompleteBox.Location = getXYPoints();
                            this.Controls.Add(CodeCompleteBox);
                            CodeCompleteBox.Focus();
                            isCodeCompleteBoxAdded = true;
                            break;
                        }
                        else
                            isCodeCompleteBoxAdded = false;
                    }
                }
                else if (key == ch.ToString().ToUpper())
                {
                    CodeCompleteBox.Items.Clear();
                    foreach (string item in keywordslist)
                    {
                        if (item.StartsWith(EnteredKey))
                            CodeCompleteBox.Items.Add(item);
                    }
                    foreach (string item in keywordslist)
                    {
                        if (item.StartsWith(EnteredKey))
                        {
                            CodeCompleteBox.SelectedItem = item;
                            CodeCompleteBox.Cursor = Cursors.Default;
                            CodeCompleteBox.Size = new Size(getWidth(), getHeight() + (int)this.Font.Size);
                            CodeCompleteBox.Location = getXYPoints();
                            this.Controls.Add(CodeCompleteBox);
                            CodeCompleteBox.Focus();
                            isCodeCompleteBoxAdded = true;
                            break;
                        }
                        else
                            isCodeCompleteBoxAdded = false;
                    }
                }
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            // Clearing all the text also closes the popup and drops the typed prefix.
            if (this.Text == "")
            {
                if (isCodeCompleteBoxAdded)
                {
                    this.Controls.Remove(CodeCompleteBox);
                    EnteredKey = "";
                }
            }
        }
        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            switch (e.KeyCode)
            {
                case Keys.Back:
                    {
                        //If the same character left removed in text, then we will revert to that character position in string.
                        Int32 strlength = this.SelectionStart;
                        // Reads the character the control reports at the caret's position after
                        // the deletion. When it is not '>', the tag name loses its last character
                        // and gathering resumes, e.g. a name "tab" becomes "ta".
                        Point pointstart = GetPositionFromCharIndex(strlength);
                        char prevcharacter = GetCharFromPosition(pointstart);
                        if (EnteredString.Length > 0)
                        {
                            if (prevcharacter != '>')
                            {
                                EnteredString = EnteredString.Remove(EnteredString.Length - 1);
                                Is_LessThanKeyPressed = true;
                            }
                        }
                        // Reaching '<' empties the name, even when the step above just shortened
                        // it.
                        if (prevcharacter == '<')
                        {
                            EnteredString = "";
                        }
                    }
                    break;
                default:
                    break;
            }
        }
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            switch (e.KeyCode)
            {
                // A space typed in the editor ends the tag name. The popup closes, letters typed
                // in the editor stop extending EnteredString, and the space flag keeps accepted
                // popup items from replacing the name.
                case Keys.Space:
                    if (isCodeCompleteBoxAdded)
                    {
                        this.Controls.Remove(CodeCompleteBox);
                        EnteredKey = "";
                    }
                    Is_SpaceBarKeyPressed = true;
                    if (Is_GreaterThanKeyPressed)
                        Is_GreaterThanKeyPressed = false;
                    Is_LessThanKeyPressed = false;
                    for (int i = 0; i < tagslist.Length; i++)
                    {
                        if (EnteredString == tagslist[i])
                            EnteredString = tagslist[i];
                    }
                    break;
                case Keys.Up:
                    // Moving the caret drops the gathered name, except for the first move after an
                    // auto-closed bracket or quote.
                    if (!Is_AutoCompleteCharacterPressed)
                    {
                        EnteredString = "";
                    }
                    Is_AutoCompleteCharacterPressed = false;
                    Is_SpaceBarKeyPressed = false;
                    break;
                case Keys.Down:
                    if (!Is_AutoCompleteCharacterPressed)
                    {
                        EnteredString = "";
                    }
                    Is_AutoCompleteCharacterPressed = false;
                    Is_SpaceBarKeyPressed = false;
                    break;
                case Keys.Left:
                    if (!Is_AutoCompleteCharacterPressed)
                    {
                        EnteredString = "";
                    }
                    Is_AutoCompleteCharacterPressed = false;
                    Is_SpaceBarKeyPressed = false;
                    break;
                case Keys.Right:
                    if (!Is_AutoCompleteCharacterPressed)
                    {
                        EnteredString = "";
                    }
                    Is_AutoCompleteCharacterPressed = false;
                    Is_SpaceBarKeyPressed = false;
                    break;
                // Enter with focus in the editor only closes the popup; Enter inside the popup is
                // handled by CodeCompleteBox_KeyDown.
                case Keys.Return:
                    if (isCodeCompleteBoxAdded)
                    {
                        this.Controls.Remove(CodeCompleteBox);
                        EnteredKey = "";
                    }
                    Is_SpaceBarKeyPressed = false;
                    break;
                case Keys.Escape:
                    if (isCodeCompleteBoxAdded)
                    {
                        this.Controls.Remove(CodeCompleteBox);
                        EnteredKey = "";
                    }
                    Is_SpaceBarKeyPressed = false;
                    break;
                // Backspace in the editor closes the popup, and OnKeyUp then adjusts the tag name.
                case Keys.Back:
                    if (isCodeCompleteBoxAdded)
                    {
                        this.Controls.Remove(CodeCompleteBox);
                        EnteredKey = "";
                    }
                    Is_SpaceBarKeyPressed = false;
                    break;
                default:
                    break;
            }
        }
        protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
        {
            base.OnPreviewKeyDown(e);
        }

        /// <summary>
        /// base.OnKeyPress raises the KeyPress event first. The control adds the typed character
        /// after this method returns, and the insertions in ProcessAutoCompleteHTMLTags rely on
        /// that order.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            string s = e.KeyChar.ToString();
            ProcessAutoCompleteHTMLTags(s);
        }
        /// <summary>
        /// A click in the editor closes the popup.
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (isCodeCompleteBoxAdded)
            {
                this.Controls.Remove(CodeCompleteBox);
                EnteredKey = "";
            }
        }
        /// <summary>
        /// Scrolling closes the popup, since its fixed location would no longer match the caret.
        /// </summary>
        protected override void OnVScroll(EventArgs e)
        {
            base.OnVScroll(e);
            if (isCodeCompleteBoxAdded)
            {
                this.Controls.Remove(CodeCompleteBox);
                EnteredKey = "";
            }
        }
        protected override void OnControlRemoved(ControlEventArgs e)
        {
            base.OnControlRemoved(e);
            // The removed popup may keep the keyboard focus, so the editor takes it back.
            this.Focus();
        }
        /// <summary>
        /// Runs before CodeCompleteBox_KeyPress for the same key. This matters for Enter: the
        /// insertion here needs EnteredKey, and the KeyPress handler clears it afterwards.
        /// </summary>
        void CodeCompleteBox_KeyDown(object sender, KeyEventArgs e)
        {
            Int32 strlength;
            switch (e.KeyCode)
            {
                case Keys.Space:
                    if (isCodeCompleteBoxAdded)
                    {
                        if (EnteredKey != "")
                        {
                            // The list box does not pass the space on, so it is typed into the
                            // editor here.
                            strlength = this.SelectionStart;
                            this.Text = this.Text.Insert(strlength, " ");
                            this.SelectionStart = strlength + " ".Length;
                        }
                    }
                    break;
                case Keys.Return:
                    if (isCodeCompleteBoxAdded)
                    {
                        // Accepting inserts only the untyped rest of the item at the editor's
                        // caret and moves the caret past it. The item also becomes the tag name
                        // unless a space came first.
                        if (CodeCompleteBox.SelectedItem.ToString().StartsWith(EnteredKey))
                        {
                            if (EnteredKey != "")
                            {
                                // With 1 to 3 typed characters, that many are cut off the front,
                                // e.g. "t" and "table" insert "able". The branches differ only in
                                // that count.
                                if (EnteredKey.Length == 1)
                                {
                                    strlength = this.SelectionStart;
                                    string s = CodeCompleteBox.SelectedItem.ToString();
                                    if (!Is_SpaceBarKeyPressed)
                                        EnteredString = s;
                                    s = s.Remove(0, 1);
                                    this.Text = this.Text.Insert(strlength, s);
                                    this.SelectionStart = strlength + s.Length;
                                    this.Controls.Remove(CodeCompleteBox);
                                }
                                else if (EnteredKey.Length == 2)
                                {
                                    strlength = this.SelectionStart;
                                    string s = CodeCompleteBox.SelectedItem.ToString();
                                    if (!Is_SpaceBarKeyPressed)
                                        EnteredString = s;
                                    s = s.Remove(0, 2);
                                    this.Text = this.Text.Insert(strlength, s);
                                    this.SelectionStart = strlength + s.Length;
                                    this.Controls.Remove(CodeCompleteBox);
                                }
                                else if (EnteredKey.Length == 3)
                                {
                                    strlength = this.SelectionStart;
                                    string s = CodeCompleteBox.SelectedItem.ToString();
                                    if (!Is_SpaceBarKeyPressed)
                                        EnteredString = s;
                                    s = s.Remove(0, 3);
                                    this.Text = this.Text.Insert(strlength, s);
                                    this.SelectionStart = strlength + s.Length;
                                    this.Controls.Remove(CodeCompleteBox);
                                }
                                else
                                {
                                    // From 4 characters on, every occurrence of the typed text is
                                    // removed from the item, e.g. "fram" and "frameset" insert
                                    // "eset". For a prefix this equals cutting it off, unless the
                                    // text recurs later in the item.
                                    strlength = this.SelectionStart;
                                    string s = CodeCompleteBox.SelectedItem.ToString();
                                    if (!Is_SpaceBarKeyPressed)
                                        EnteredString = s;
                                    if (s.Contains(EnteredKey))
                                    {
                                        s = s.Replace(EnteredKey, "");
                                    }
                                    this.Text = this.Text.Insert(strlength, s);
                                    this.SelectionStart = strlength + s.Length;
                                    this.Controls.Remove(CodeCompleteBox);
                                }
                            }
                        }
                        else
                        {
                            // A selection that does not start with the typed text inserts nothing
                            // and clears EnteredString unless a space came first. It also closes
                            // the popup and resets its flag.
                            strlength = this.SelectionStart;
                            string s = "";
                            if (!Is_SpaceBarKeyPressed)
                                EnteredString = s;
                            this.Text = this.Text.Insert(strlength, s);
                            this.SelectionStart = strlength + s.Length;
                            this.Controls.Remove(CodeCompleteBox);
                            isCodeCompleteBoxAdded = false;
                        }

                    }
                    break;
                // Left and Right leave the popup without inserting anything.
                case Keys.Left:
                    if (isCodeCompleteBoxAdded)
                    {
                        this.Controls.Remove(CodeCompleteBox);
                        EnteredKey = "";
                    }
                    break;
                case Keys.Right:
                    if (isCodeCompleteBoxAdded)
                    {
                        this.Controls.Remove(CodeCompleteBox);
                        EnteredKey = "";
                    }
                    break;
                // Up and Down are left to the list box, which moves its selection itself.
                case Keys.Up:
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Character keys typed while the popup has focus arrive here, after
        /// CodeCompleteBox_KeyDown.
        /// </summary>
        void CodeCompleteBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            string s = e.KeyChar.ToString();
            Int32 strlength;
            string strCompbox_item;
            string tagRest;
            // Enter, space, Escape and Backspace; Backspace returns focus to the editor and leaves
            // the popup open.
            if (e.KeyChar == (char)Keys.Return || e.KeyChar == (char)Keys.Space || e.KeyChar == (char)Keys.Escape || e.KeyChar == (char)Keys.Back)
            {
                if (e.KeyChar == (char)Keys.Back)
                    this.Focus();
                else if (e.KeyChar != (char)Keys.Back)
                {
                    if (isCodeCompleteBoxAdded)
                    {
                        this.Controls.Remove(CodeCompleteBox);
                        EnteredKey = "";
                    }
                }
            }
            else if (s != ">")
            {
                if (isCodeCompleteBoxAdded)
                {
                    strlength = this.SelectionStart;
                    this.Text = this.Text.Insert(strlength, s);
                    this.SelectionStart = strlength + 1;
                    e.Handled = true;
                    EnteredKey += s;
                    EnteredString += s;
                    foreach (object obj in CodeCompleteBox.Items)
                    {
                        strCompbox_item = (string)obj;
                        if (strCompbox_item.StartsWith(EnteredKey))
                        {
                            CodeCompleteBox.SelectedItem = strCompbox_item;
                            break;
                        }
                    }
                }
            }
            // Punctuation has already been typed into the editor by the branch above, so here it
            // only closes the popup; "-", for example, ends the keyword. Letters and digits reach
            // the default case and keep the popup open.
            switch (s)
            {
                case "~":
                    if (isCodeCompleteBoxAdded)
                    {
                        this.Controls.Remove(CodeCompleteBox);
                        EnteredKey = "";
                    }
                    break;
                case "`":
                    if (isCodeCompleteBoxAdded)
                    {
                        this.Controls.Remove(CodeCompleteBox);
                        EnteredKey = "";
                    }
                    break;
                case "!":
                    if (isCodeCompleteBoxAdded)
                    {
                        this.Controls.Remove(CodeCompleteBox);
                        EnteredKey = "";
                    }
                    break;
                case "@":
                    if (isCodeCompleteBoxAdded)
                    {
                        this.Controls.Remove(CodeCompleteBox);
                        EnteredKey = "";
                    }
                    break;
                case "#":
                    if (isCodeCompleteBoxAdded)
                    {
                        this.Controls.Remove(CodeCompleteBox);
                        EnteredKey = "";
                    }
                    break;
                case "$":
                    if (isCodeCompleteBoxAdded)
                    {
                        this.Controls.Remove(CodeCompleteBox);
                        EnteredKey = "";
                    }
                    break;
                case "%":
                    if (isCodeCompleteBoxAdded)
                    {
                        this.Controls.Remove(CodeCompleteBox);
                        EnteredKey = "";
                    }
                    break;
                case "^":
                    if (isCodeCompleteBoxAdded)
                    {
                        this.Controls.Remove(CodeCompleteBox);
                        EnteredKey = "";
                    }
                    break;
                case "&":
                    if (isCodeCompleteBoxAdded)
                    {
                        this.Controls.Remove(CodeCompleteBox);
                        EnteredKey = "";
                    }
                    break;
                case "*":
                    if (isCodeCompleteBoxAdded)
                    {
                        this.Controls.Remove(CodeCompleteBox);
                        EnteredKey = "";
                    }
                    break;
                case "-":
                    if (isCodeCompleteBoxAdded)
                    {
                        this.Controls.Remove(CodeCompleteBox);
                        EnteredKey = "";
                    }
                    break;
                case "_":
                    if (isCodeCompleteBoxAdded)
                    {
                        this.Controls.Remove(CodeCompleteBox);
                        EnteredKey = "";
                    }
                    break;
                case "+":
                    if (isCodeCompleteBoxAdded)
                    {
                        this.Controls.Remove(CodeCompleteBox);
                        EnteredKey = "";
                    }
                    break;
                case "=":
                    if (isCodeCompleteBoxAdded)
                    {
                        this.Controls.Remove(CodeCompleteBox);
                        EnteredKey = "";
                    }
                    break;
                case "(":
                    if (isCodeCompleteBoxAdded)
                    {
                        this.Controls.Remove(CodeCompleteBox);
                        EnteredKey = "";
                    }
                    break;
                case ")":
                    if (isCodeCompleteBoxAdded)
                    {
                        this.Controls.Remove(CodeCompleteBox);
                        EnteredKey = "";
                    }
                    break;
                case "[":
                    if (isCodeCompleteBoxAdded)
                    {
                        this.Controls.Remove(CodeCompleteBox);
                        EnteredKey = "";
                    }
                    break;
                case "]":
                    if (isCodeCompleteBoxAdded)
                    {
                        this.Controls.Remove(CodeCompleteBox);
                        EnteredKey = "";
                    }
                    break;
                case "{":
                    if (isCodeCompleteBoxAdded)
                    {
                        this.Controls.Remove(CodeCompleteBox);
                        EnteredKey = "";
                    }
                    break;
                case "}":
                    if (isCodeCompleteBoxAdded)
                    {
                        this.Controls.Remove(CodeCompleteBox);
                        EnteredKey = "";
                    }
                    break;
                case ":":
                    if (isCodeCompleteBoxAdded)
                    {
                        this.Controls.Remove(CodeCompleteBox);
                        EnteredKey = "";
                    }
                    break;
                case @";":
                    if (isCodeCompleteBoxAdded)
                    {
                        this.Controls.Remove(CodeCompleteBox);
                        EnteredKey = "";
                    }
                    break;
                case @"""":
                    if (isCodeCompleteBoxAdded)
                    {
                        this.Controls.Remove(CodeCompleteBox);
                        EnteredKey = "";
                    }
                    break;
                case "'":
                    if (isCodeCompleteBoxAdded)
                    {
                        this.Controls.Remove(CodeCompleteBox);
                        EnteredKey = "";
                    }
                    break;
                case @"|":
                    if (isCodeCompleteBoxAdded)
                    {
                        this.Controls.Remove(CodeCompleteBox);
                        EnteredKey = "";
                    }
                    break;
                case @"\":
                    if (isCodeCompleteBoxAdded)
                    {
                        this.Controls.Remove(CodeCompleteBox);
                        EnteredKey = "";
                    }
                    break;
                case "<":
                    if (isCodeCompleteBoxAdded)
                    {
                        this.Controls.Remove(CodeCompleteBox);
                        EnteredKey = "";
                    }
                    break;
                case ",":
                    if (isCodeCompleteBoxAdded)
                    {
                        this.Controls.Remove(CodeCompleteBox);
                        EnteredKey = "";
                    }
                    break;
                case ".":
                    if (isCodeCompleteBoxAdded)
                    {
                        this.Controls.Remove(CodeCompleteBox);
                        EnteredKey = "";
                    }
                    break;
                case "/":
                    if (isCodeCompleteBoxAdded)
                    {
                        this.Controls.Remove(CodeCompleteBox);
                        EnteredKey = "";
                    }
                    break;
                case "?":
                    if (isCodeCompleteBoxAdded)
                    {
                        this.Controls.Remove(CodeCompleteBox);
                        EnteredKey = "";
                    }
                    break;
                case ">":
                    if (isCodeCompleteBoxAdded)
                    {
                        // The selection is read before the popup is removed, and the removal
                        // returns focus to the editor through OnControlRemoved. The list box never
                        // types the '>' itself, so both branches below insert it.
                        strCompbox_item = CodeCompleteBox.SelectedItem.ToString();
                        this.Controls.Remove(CodeCompleteBox);
                        strlength = this.SelectionStart;
                        for (int j = 0; j < tagslist.Length; j++)
                        {
                            if (tagslist[j] == strCompbox_item && strCompbox_item.StartsWith(EnteredKey))
                            {
                                // The rest follows the letters typed since the popup opened.
                                // Example: typed "ta", selected "table" gives tagRest "ble",
                                // inserts "ble></table>", and the caret goes right after the ">".
                                tagRest = strCompbox_item.Remove(0, EnteredKey.Length);
                                this.Text = this.Text.Insert(strlength, tagRest + "></" + strCompbox_item + ">");
                                this.SelectionStart = strlength + tagRest.Length + 1;
                            }
                        }
                        // An item that is not a listed tag, or that does not start with the typed
                        // text, gets only the typed ">".
                        if (!tagslist.Contains(strCompbox_item) || !strCompbox_item.StartsWith(EnteredKey))
                        {
                            this.Text = this.Text.Insert(strlength, ">");
                            this.SelectionStart = strlength + 1;
                        }
                        // The typed prefix is dropped so the next popup starts afresh.
                        EnteredKey = "";
                    }
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// A click has already selected an item, which is then accepted exactly as with Enter in
        /// CodeCompleteBox_KeyDown. No KeyPress follows a click, so EnteredKey keeps the typed text
        /// until the next key reaches ProcessCodeCompletionAction.
        /// </summary>
        void CodeCompleteBox_MouseClick(object sender, MouseEventArgs e)
        {
            if (isCodeCompleteBoxAdded)
            {
                Int32 strlength;
                if (CodeCompleteBox.SelectedItem.ToString().StartsWith(EnteredKey))
                {
                    if (EnteredKey != "")
                    {
                        if (EnteredKey.Length == 1)
                        {
                            strlength = this.SelectionStart;
                            string s = CodeCompleteBox.SelectedItem.ToString();
                            if (!Is_SpaceBarKeyPressed)
                                EnteredString = s;
                            s = s.Remove(0, 1);
                            this.Text = this.Text.Insert(strlength, s);
                            this.SelectionStart = strlength + s.Length;
                            this.Controls.Remove(CodeCompleteBox);
                        }
                        else if (EnteredKey.Length == 2)
                        {
                            strlength = this.SelectionStart;
                            string s = CodeCompleteBox.SelectedItem.ToString();
                            if (!Is_SpaceBarKeyPressed)
                                EnteredString = s;
                            s = s.Remove(0, 2);
                            this.Text = this.Text.Insert(strlength, s);
                            this.SelectionStart = strlength + s.Length;
                            this.Controls.Remove(CodeCompleteBox);
                        }
                        else if (EnteredKey.Length == 3)
                        {
                            strlength = this.SelectionStart;
                            string s = CodeCompleteBox.SelectedItem.ToString();
                            if (!Is_SpaceBarKeyPressed)
                                EnteredString = s;
                            s = s.Remove(0, 3);
                            this.Text = this.Text.Insert(strlength, s);
                            this.SelectionStart = strlength + s.Length;
                            this.Controls.Remove(CodeCompleteBox);
                        }
                        else
                        {
                            strlength = this.SelectionStart;
                            string s = CodeCompleteBox.SelectedItem.ToString();
                            if (!Is_SpaceBarKeyPressed)
                                EnteredString = s;
                            if (s.Contains(EnteredKey))
                            {
                                s = s.Replace(EnteredKey, "");
                            }
                            this.Text = this.Text.Insert(strlength, s);
                            this.SelectionStart = strlength + s.Length;
                            this.Controls.Remove(CodeCompleteBox);
                        }
                    }
                }
                else
                {
                    strlength = this.SelectionStart;
                    string s = "";
                    if (!Is_SpaceBarKeyPressed)
                        EnteredString = s;
                    this.Text = this.Text.Insert(strlength, s);
                    this.SelectionStart = strlength + s.Length;
                    this.Controls.Remove(CodeCompleteBox);
                    isCodeCompleteBoxAdded = false;
                }
            }
        }

    }
}
