using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

namespace LiveSupport
{
    /// <summary>
    /// Translates the texts of every control that registers itself. The translation file, named
    /// by the appSetting "LocalizeFile", holds one text a line as "TypeName.member=text", where
    /// member is the field (or Name) of a child control, menu item or column header, "Text" for
    /// the control's own caption, or a public string field of the control. Line breaks and
    /// backslashes in a text are written as \n, \r and \\; lines starting with # are comments.
    /// The first registration of each type keeps its original texts, so WriteTemplate can write
    /// them all out as a file to translate.
    /// </summary>
    public class Localizer
    {
        public static readonly Localizer Instance = new Localizer();

        Dictionary<string, string> _texts;
        // Type name -> its original texts in the order they were found.
        Dictionary<string, List<KeyValuePair<string, string>>> _templates = new Dictionary<string, List<KeyValuePair<string, string>>>();
        List<string> _order = new List<string>();

        /// <summary>
        /// Reads a translation file; an empty name clears the translations.
        /// </summary>
        public void Load(string file)
        {
            _texts = new Dictionary<string, string>();
            if (String.IsNullOrEmpty(file))
                return;
            file = MyApp.CombineBaseDir(file);
            foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
            {
                int pos = line.IndexOf('=');
                if (line.StartsWith("#") || pos <= 0)
                    continue;
                _texts[line.Substring(0, pos).Trim()] = Unescape(line.Substring(pos + 1));
            }
        }

        public void Register(Control control)
        {
            if (_texts == null)
                Load(ConfigurationManager.AppSettings["LocalizeFile"]);

            Type type = control.GetType();
            List<KeyValuePair<string, string>> found = new List<KeyValuePair<string, string>>();
            List<Action<string>> setters = new List<Action<string>>();
            HashSet<string> keys = new HashSet<string>();
            Action<string, string, Action<string>> add = (key, text, setter) =>
            {
                if (String.IsNullOrEmpty(text) || !keys.Add(key))
                    return;
                found.Add(new KeyValuePair<string, string>(key, text));
                setters.Add(setter);
            };

            // Designer fields name the parts (column headers have no Name) and reach the context
            // menus, which are not child controls.
            Dictionary<object, string> names = new Dictionary<object, string>();
            List<object> roots = new List<object>();
            roots.Add(control);
            for (Type t = type; !t.FullName.StartsWith("System."); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(control);
                    if (field.FieldType == typeof(string) && field.IsPublic)
                    {
                        FieldInfo f = field;
                        add(field.Name, (string)value, s => f.SetValue(control, s));
                    }
                    else if (value is Control || value is ToolStripItem || value is ColumnHeader)
                    {
                        if (!names.ContainsKey(value))
                            names[value] = field.Name;
                        if (value is ContextMenuStrip)
                            roots.Add(value);
                    }
                }
            }
            add("Text", control.Text, s => control.Text = s);
            HashSet<object> seen = new HashSet<object>();
            foreach (object root in roots)
                Collect(root, control, names, seen, add);

            string typeName = type.Name;
            if (!_templates.ContainsKey(typeName))
            {
                _templates[typeName] = found;
                _order.Add(typeName);
            }
            for (int i = 0; i < found.Count; i++)
            {
                string text;
                if (_texts.TryGetValue(typeName + "." + found[i].Key, out text))
                    setters[i](text);
            }
        }

        void Collect(object item, Control owner, Dictionary<object, string> names, HashSet<object> seen, Action<string, string, Action<string>> add)
        {
            if (!seen.Add(item))
                return;
            // A child that registers itself is translated under its own type name.
            if (item != owner && item is Control && _templates.ContainsKey(item.GetType().Name))
                return;
            string name;
            if (!names.TryGetValue(item, out name))
            {
                Control c = item as Control;
                ToolStripItem ti = item as ToolStripItem;
                name = c != null ? c.Name : ti != null ? ti.Name : null;
            }
            // A text equal to the name is the designer's default (toolStrip1) and never shows.
            if (item != owner && !String.IsNullOrEmpty(name) && !(item is TextBoxBase) && !(item is UpDownBase))
            {
                if (item is Control && ((Control)item).Text != name)
                    add(name, ((Control)item).Text, s => ((Control)item).Text = s);
                else if (item is ToolStripItem)
                    add(name, ((ToolStripItem)item).Text, s => ((ToolStripItem)item).Text = s);
                else if (item is ColumnHeader)
                    add(name, ((ColumnHeader)item).Text, s => ((ColumnHeader)item).Text = s);
            }
            if (item is ToolStrip)
                foreach (ToolStripItem sub in ((ToolStrip)item).Items)
                    Collect(sub, owner, names, seen, add);
            if (item is ToolStripDropDownItem)
                foreach (ToolStripItem sub in ((ToolStripDropDownItem)item).DropDownItems)
                    Collect(sub, owner, names, seen, add);
            if (item is ListView)
                foreach (ColumnHeader column in ((ListView)item).Columns)
                    Collect(column, owner, names, seen, add);
            if (item is Control)
                foreach (Control child in ((Control)item).Controls)
                    Collect(child, owner, names, seen, add);
        }

        /// <summary>
        /// Writes the original texts of every registered type as a translation file.
        /// </summary>
        public void WriteTemplate(string file)
        {
            StringBuilder sb = new StringBuilder();
            foreach (string typeName in _order)
            {
                if (_templates[typeName].Count == 0)
                    continue;
                sb.Append("# ").Append(typeName).Append("\r\n");
                foreach (KeyValuePair<string, string> pair in _templates[typeName])
                    sb.Append(typeName).Append('.').Append(pair.Key).Append('=').Append(Escape(pair.Value)).Append("\r\n");
            }
            File.WriteAllText(file, sb.ToString(), Encoding.UTF8);
        }

        static string Escape(string text)
        {
            return text.Replace("\\", "\\\\").Replace("\r", "\\r").Replace("\n", "\\n");
        }

        static string Unescape(string text)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '\\' && i + 1 < text.Length)
                {
                    c = text[++i];
                    if (c == 'n') c = '\n';
                    else if (c == 'r') c = '\r';
                }
                sb.Append(c);
            }
            return sb.ToString();
        }
    }
}
