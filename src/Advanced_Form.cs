/*
 * Builds a form with a caption strip docked on top and an ACHTMLTags editor filling the rest,
 * loaded with its tag and keyword lists.
 */
using System;
using System.Windows.Forms;

namespace AutoCompleteHTMLTags_CSharp
{
    public class Advanced_Form : Form
    {
        /// <summary>
        /// This class inherets the features of a Windows form.
        /// In this class user instantiates the ACHTMLTags class to create Control.
        /// </summary>
        private Panel panel1;
        private Label label1;
        private ACHTMLTags achtmlTags1;
        private System.ComponentModel.IContainer components = null;
        public Advanced_Form()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// The keyword list adds attribute and CSS names to the tag names. Entries with a trailing
        /// space insert that space when accepted.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.achtmlTags1 = new AutoCompleteHTMLTags_CSharp.ACHTMLTags();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.label1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(680, 36);
            this.panel1.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft YaHei UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(11, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(250, 16);
            this.label1.TabIndex = 0;
            this.label1.Text = "Type HTML Program in following RichTextBox";
            // 
            // achtmlTags1
            // 
            this.achtmlTags1.CodeCompleBackColor = System.Drawing.SystemColors.Window;
            this.achtmlTags1.CodeCompleForeColor = System.Drawing.Color.Black;
            this.achtmlTags1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.achtmlTags1.Font = new System.Drawing.Font("Microsoft YaHei UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.achtmlTags1.HTMLTagsList = new string[] {
        "html",
        "head",
        "title",
        "body",
        "h1",
        "h2",
        "h3",
        "h4",
        "h5",
        "h6",
        "b",
        "u",
        "i",
        "sub",
        "sup",
        "center",
        "strike",
        "font",
        "p",
        "style",
        "pre",
        "marquee",
        "ul",
        "ol",
        "a",
        "img",
        "table",
        "tr",
        "th",
        "td",
        "frameset",
        "iframe",
        "form",
        "input",
        "button",
        "textarea",
        "select",
        "div",
        "fieldset",
        "span",
        "strong",
        "em",
        "big",
        "small"};
            this.achtmlTags1.KeywordsList = new string[] {
        "html",
        "head",
        "title",
        "body",
        "h1",
        "h2",
        "h3",
        "h4",
        "h5",
        "h6",
        "b",
        "u",
        "i",
        "sub",
        "sup",
        "center",
        "strike",
        "font",
        "size",
        "color ",
        "face",
        "p",
        "align",
        "style",
        "width",
        "height",
        "br",
        "hr",
        "hn",
        "pre",
        "marquee",
        "ul",
        "ol",
        "li",
        "dl",
        "href ",
        "img",
        "src",
        "border",
        "bordercolor",
        "bgcolor",
        "alt",
        "hspace",
        "vspace",
        "caption",
        "table",
        "cellspacing ",
        "cellpadding",
        "tr",
        "th",
        "td",
        "valign",
        "rowspan",
        "colspan",
        "frameset",
        "cols",
        "rows",
        "iframe ",
        "form",
        "action",
        "method",
        "input",
        "type",
        "name",
        "value",
        "button",
        "submit",
        "text",
        "password",
        "checkbox",
        "radio ",
        "textarea",
        "select",
        "option",
        "hidden",
        "language",
        "meta",
        "content",
        "link",
        "div",
        "class",
        "label",
        "fieldset",
        "span",
        "strong",
        "em",
        "big",
        "small",
        "map",
        "css",
        "background",
        "background-color",
        "border-style",
        "background-image",
        "margin",
        "padding",
        "font-family",
        "font-size",
        "padding-left",
        "padding-right",
        "padding-up",
        "padding-bottom",
        "margin-left",
        "margin-right",
        "margin-up",
        "margin-bottom"};
            this.achtmlTags1.Location = new System.Drawing.Point(0, 36);
            this.achtmlTags1.Name = "achtmlTags1";
            this.achtmlTags1.Size = new System.Drawing.Size(680, 419);
            this.achtmlTags1.TabIndex = 2;
            this.achtmlTags1.Text = "";
            // 
            // Advanced_Form
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(680, 455);
            this.Controls.Add(this.achtmlTags1);
            this.Controls.Add(this.panel1);
            this.Name = "Advanced_Form";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Advanced AutoComplete HTML Tags";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
