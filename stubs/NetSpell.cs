// Stand-in for NetSpell.SpellChecker (and its .Dictionary namespace), the spell checker that HtmlBox
// uses. Words are checked and suggestions made by WeCantSpell.Hunspell over the hunspell dictionary
// named by the app setting DictionaryFile (default /usr/share/hunspell/en_US.dic, its .aff beside it).
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using NetSpell.SpellChecker.Dictionary;
using WeCantSpell.Hunspell;

namespace NetSpell.SpellChecker.Dictionary
{
    /// <summary>A hunspell word list, loaded once per file for the whole process.</summary>
    public class WordDictionary
    {
        static readonly Dictionary<string, WordList> loaded = new Dictionary<string, WordList>();
        WordList words;

        public WordDictionary()
        {
            DictionaryFile = ConfigurationManager.AppSettings["DictionaryFile"];
            if (string.IsNullOrEmpty(DictionaryFile))
                DictionaryFile = "/usr/share/hunspell/en_US.dic";
        }

        public string DictionaryFile { get; }

        void Initialize()
        {
            lock (loaded)
            {
                if (!loaded.TryGetValue(DictionaryFile, out words))
                {
                    words = WordList.CreateFromFiles(DictionaryFile, Path.ChangeExtension(DictionaryFile, ".aff"));
                    loaded[DictionaryFile] = words;
                }
            }
        }

        public bool Contains(string word)
        {
            if (words == null)
                Initialize();
            return words.Check(word);
        }

        public List<string> Suggest(string word)
        {
            if (words == null)
                Initialize();
            return words.Suggest(word).ToList();
        }
    }
}

namespace NetSpell.SpellChecker
{
    public class SpellingEventArgs : EventArgs
    {
        public SpellingEventArgs(string word, int wordIndex, int textIndex)
        {
            Word = word;
            WordIndex = wordIndex;
            TextIndex = textIndex;
        }

        public string Word { get; }
        /// <summary>The number of the word among the words of Text, from 0.</summary>
        public int WordIndex { get; }
        /// <summary>The position of the word's first character in Text.</summary>
        internal int TextIndex { get; }
    }

    public class ReplaceWordEventArgs : SpellingEventArgs
    {
        public ReplaceWordEventArgs(string replacementWord, SpellingEventArgs e)
            : base(e.Word, e.WordIndex, e.TextIndex)
        {
            ReplacementWord = replacementWord;
        }

        public string ReplacementWord { get; }
    }

    public class Spelling
    {
        public delegate void DeletedWordEventHandler(object sender, SpellingEventArgs e);
        public delegate void ReplacedWordEventHandler(object sender, ReplaceWordEventArgs e);

        static readonly Regex wordPattern = new Regex(@"\p{L}+(?:'\p{L}+)*");
        WordDictionary dictionary;
        SuggestionForm suggestionForm;

        public event DeletedWordEventHandler DeletedWord;
        public event ReplacedWordEventHandler ReplacedWord;

        /// <summary>The text checked; replaced and deleted words change it.</summary>
        public string Text { get; set; } = "";

        /// <summary>
        /// True: SpellCheck offers every misspelt word in the SuggestionForm. False: it only tells
        /// whether Text holds one.
        /// </summary>
        public bool ShowDialog { get; set; } = true;

        public WordDictionary Dictionary
        {
            get { return dictionary ?? (dictionary = new WordDictionary()); }
        }

        public SuggestionForm SuggestionForm
        {
            get { return suggestionForm ?? (suggestionForm = new SuggestionForm()); }
        }

        /// <summary>The misspelt words of Text, in order.</summary>
        List<SpellingEventArgs> FindMisspelledWords()
        {
            List<SpellingEventArgs> found = new List<SpellingEventArgs>();
            MatchCollection words = wordPattern.Matches(Text ?? "");
            for (int i = 0; i < words.Count; i++)
            {
                if (!Dictionary.Contains(words[i].Value))
                    found.Add(new SpellingEventArgs(words[i].Value, i, words[i].Index));
            }
            return found;
        }

        /// <summary>
        /// Checks Text; returns true when a misspelt word was found. With ShowDialog each one is
        /// offered in the SuggestionForm, whose Replace and Delete change Text and raise ReplacedWord
        /// and DeletedWord; closing the form stops the check.
        /// </summary>
        public bool SpellCheck()
        {
            List<SpellingEventArgs> found = FindMisspelledWords();
            if (!ShowDialog)
                return found.Count > 0;
            int shift = 0, wordShift = 0;
            foreach (SpellingEventArgs f in found)
            {
                SpellingEventArgs e = new SpellingEventArgs(f.Word, f.WordIndex + wordShift, f.TextIndex + shift);
                SuggestionForm.Offer(Text, e.TextIndex, e.Word, Dictionary.Suggest(e.Word));
                DialogResult choice = SuggestionForm.ShowDialog();
                string replacement = choice == DialogResult.Yes ? SuggestionForm.ReplacementWord : choice == DialogResult.No ? "" : null;
                if (choice == DialogResult.Cancel)
                    break;
                if (replacement == null || replacement == e.Word)
                    continue;
                Text = Text.Substring(0, e.TextIndex) + replacement + Text.Substring(e.TextIndex + e.Word.Length);
                shift += replacement.Length - e.Word.Length;
                wordShift += wordPattern.Matches(replacement).Count - 1;
                if (choice == DialogResult.Yes)
                    ReplacedWord?.Invoke(this, new ReplaceWordEventArgs(replacement, e));
                else
                    DeletedWord?.Invoke(this, e);
            }
            return found.Count > 0;
        }
    }

    /// <summary>
    /// Offers one misspelt word in its context, with the dictionary's suggestions: Replace (Yes),
    /// Delete (No), Ignore (Ignore); closing it (Cancel) stops the check.
    /// </summary>
    public class SuggestionForm : Form
    {
        readonly TextBox contextText = new TextBox();
        readonly TextBox replacementText = new TextBox();
        readonly ListBox suggestionList = new ListBox();
        readonly Button replaceButton = new Button();
        readonly Button deleteButton = new Button();
        readonly Button ignoreButton = new Button();

        public SuggestionForm()
        {
            Text = "Spell Check";
            ClientSize = new Size(360, 250);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Label notFound = new Label { Text = "Not in dictionary:", Location = new Point(8, 8), AutoSize = true };
            contextText.SetBounds(8, 26, 250, 50);
            contextText.Multiline = true;
            contextText.ReadOnly = true;
            contextText.HideSelection = false;
            Label change = new Label { Text = "Change to:", Location = new Point(8, 84), AutoSize = true };
            replacementText.SetBounds(8, 102, 250, 20);
            suggestionList.SetBounds(8, 128, 250, 112);
            suggestionList.SelectedIndexChanged += suggestionList_SelectedIndexChanged;
            suggestionList.DoubleClick += replaceButton_Click;
            replaceButton.SetBounds(270, 26, 80, 24);
            replaceButton.Text = "Replace";
            replaceButton.Click += replaceButton_Click;
            deleteButton.SetBounds(270, 56, 80, 24);
            deleteButton.Text = "Delete";
            deleteButton.DialogResult = DialogResult.No;
            ignoreButton.SetBounds(270, 86, 80, 24);
            ignoreButton.Text = "Ignore";
            ignoreButton.DialogResult = DialogResult.Ignore;
            Controls.AddRange(new Control[] { notFound, contextText, change, replacementText, suggestionList, replaceButton, deleteButton, ignoreButton });
            AcceptButton = replaceButton;
        }

        /// <summary>The word the user chose for Replace.</summary>
        public string ReplacementWord
        {
            get { return replacementText.Text; }
        }

        public string[] Suggestions
        {
            get { return suggestionList.Items.Cast<string>().ToArray(); }
        }

        /// <summary>Shows the word (selected in its text) and its suggestions; the first one is chosen.</summary>
        public void Offer(string text, int index, string word, List<string> suggestions)
        {
            contextText.Text = text;
            contextText.Select(index, word.Length);
            suggestionList.Items.Clear();
            suggestionList.Items.AddRange(suggestions.ToArray());
            replacementText.Text = suggestions.Count > 0 ? suggestions[0] : word;
            if (suggestions.Count > 0)
                suggestionList.SelectedIndex = 0;
            ActiveControl = replacementText;
        }

        private void suggestionList_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (suggestionList.SelectedItem != null)
                replacementText.Text = (string)suggestionList.SelectedItem;
        }

        private void replaceButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Yes;
        }
    }
}
