// Stand-in for SteepValley.Windows.Forms.ThemedControls, the themed-controls library whose XPTaskBox
// the older-version forms (CustomersForm, OperatorsForm, CustomerForm) place their panels in:
// a Panel with a painted header (icon, text, chevron) in the colours and fonts of its ThemeFormat.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace SteepValley.Windows.Forms.ThemedControls
{
    public enum ThemeStyle
    {
        WindowsXP,
        OfficeXP,
        Presentation
    }

    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class XPTaskBoxThemeFormat
    {
        public Color BodyColor { get; set; } = Color.FromArgb(240, 241, 245);
        public Font BodyFont { get; set; } = new Font("Tahoma", 8F);
        public Color BodyTextColor { get; set; } = Color.FromArgb(104, 104, 127);
        public Color BorderColor { get; set; } = Color.White;
        public Bitmap ChevronDown { get; set; }
        public Bitmap ChevronDownHighlight { get; set; }
        public Bitmap ChevronUp { get; set; }
        public Bitmap ChevronUpHighlight { get; set; }
        public Font HeaderFont { get; set; } = new Font("Tahoma", 8F, FontStyle.Bold);
        public Color HeaderTextColor { get; set; } = Color.FromArgb(63, 61, 61);
        public Color HeaderTextHighlightColor { get; set; } = Color.FromArgb(126, 124, 124);
        public Color LeftHeaderColor { get; set; } = Color.White;
        public Color RightHeaderColor { get; set; } = Color.FromArgb(216, 217, 226);
    }

    public class XPTaskBox : Panel
    {
        string headerText = "";
        Icon icon;
        ThemeStyle theme;
        bool hot;

        public XPTaskBox()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor, true);
        }

        /// <summary>Raised once, when the box's handle is first created.</summary>
        public event EventHandler Load;

        public string HeaderText
        {
            get { return headerText; }
            set { headerText = value ?? ""; Invalidate(); }
        }

        public Icon Icon
        {
            get { return icon; }
            set { icon = value; Invalidate(); }
        }

        public ThemeStyle Theme
        {
            get { return theme; }
            set { theme = value; Invalidate(); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public XPTaskBoxThemeFormat ThemeFormat { get; } = new XPTaskBoxThemeFormat();

        /// <summary>Presentation draws a taller header; OfficeXP a flat one.</summary>
        int HeaderHeight
        {
            get { return theme == ThemeStyle.Presentation ? 40 : 30; }
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (!RecreatingHandle && Load != null)
            {
                EventHandler load = Load;
                Load = null;
                load(this, EventArgs.Empty);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            XPTaskBoxThemeFormat f = ThemeFormat;
            Graphics g = e.Graphics;
            Rectangle header = new Rectangle(0, 0, Width, Math.Min(HeaderHeight, Height));
            using (Brush body = new SolidBrush(f.BodyColor))
                g.FillRectangle(body, 0, header.Height, Width, Math.Max(0, Height - header.Height));
            if (header.Width > 0 && header.Height > 0)
            {
                using (Brush hb = theme == ThemeStyle.OfficeXP ? (Brush)new SolidBrush(f.RightHeaderColor)
                    : new LinearGradientBrush(header, f.LeftHeaderColor, f.RightHeaderColor, LinearGradientMode.Horizontal))
                    g.FillRectangle(hb, header);
            }
            using (Pen border = new Pen(f.BorderColor))
                g.DrawRectangle(border, 0, 0, Width - 1, Height - 1);

            int x = 6;
            if (icon != null)
            {
                int size = Math.Min(icon.Height, HeaderHeight - 4);
                g.DrawIcon(icon, new Rectangle(x, (header.Height - size) / 2, size, size));
                x += size + 4;
            }
            Bitmap chevron = hot ? f.ChevronUpHighlight : f.ChevronUp;
            int right = Width - 4;
            if (chevron != null)
            {
                right -= chevron.Width;
                g.DrawImage(chevron, right, (header.Height - chevron.Height) / 2, chevron.Width, chevron.Height);
            }
            Rectangle text = new Rectangle(x, 0, Math.Max(0, right - x), header.Height);
            TextRenderer.DrawText(g, headerText, f.HeaderFont, text, hot ? f.HeaderTextHighlightColor : f.HeaderTextColor,
                TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            SetHot(e.Y < HeaderHeight);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            SetHot(false);
        }

        void SetHot(bool value)
        {
            if (hot != value)
            {
                hot = value;
                Invalidate(new Rectangle(0, 0, Width, HeaderHeight));
            }
        }
    }
}
