// Stand-in for MaterialSkin.2: skin manager, colour scheme and its enums.
using System.Collections.Generic;
using System.Drawing;
using MaterialSkin.Controls;

namespace MaterialSkin
{
    public enum MouseState { HOVER, OUT }

    public enum TextShade { WHITE = 0xFFFFFF }

    public enum Primary
    {
        Red400 = 0xEF5350, Red700 = 0xD32F2F, Red900 = 0xB71C1C,
        Pink400 = 0xEC407A, Pink700 = 0xC2185B, Pink900 = 0x880E4F,
        Purple400 = 0xAB47BC, Purple700 = 0x7B1FA2, Purple900 = 0x4A148C,
        DeepPurple400 = 0x7E57C2, DeepPurple700 = 0x512DA8, DeepPurple900 = 0x311B92,
        Indigo400 = 0x5C6BC0, Indigo700 = 0x303F9F, Indigo900 = 0x1A237E,
        Blue400 = 0x42A5F5, Blue700 = 0x1976D2, Blue900 = 0x0D47A1,
        LightBlue400 = 0x29B6F6, LightBlue700 = 0x0288D1, LightBlue900 = 0x01579B,
        Cyan400 = 0x26C6DA, Cyan700 = 0x0097A7, Cyan900 = 0x006064,
        Teal400 = 0x26A69A, Teal700 = 0x00796B, Teal900 = 0x004D40,
        Green400 = 0x66BB6A, Green700 = 0x388E3C, Green900 = 0x1B5E20,
        Lime400 = 0xD4E157, Lime700 = 0xAFB42B, Lime900 = 0x827717,
        Yellow400 = 0xFFEE58, Yellow700 = 0xFBC02D, Yellow900 = 0xF57F17,
        Amber400 = 0xFFCA28, Amber700 = 0xFFA000, Amber900 = 0xFF6F00,
        Orange400 = 0xFFA726, Orange700 = 0xF57C00, Orange900 = 0xE65100,
        DeepOrange400 = 0xFF7043, DeepOrange700 = 0xE64A19, DeepOrange900 = 0xBF360C,
        Brown400 = 0x8D6E63, Brown700 = 0x5D4037, Brown900 = 0x3E2723,
        Grey400 = 0xBDBDBD, Grey700 = 0x616161, Grey900 = 0x212121,
        BlueGrey400 = 0x78909C, BlueGrey700 = 0x455A64, BlueGrey900 = 0x263238
    }

    public enum Accent
    {
        Red700 = 0xD50000, Pink700 = 0xC51162, Purple700 = 0xAA00FF, DeepPurple700 = 0x6200EA,
        Indigo700 = 0x304FFE, Blue700 = 0x2962FF, LightBlue700 = 0x0091EA, Cyan700 = 0x00B8D4,
        Teal700 = 0x00BFA5, Green700 = 0x00C853, Lime700 = 0xAEEA00, Yellow700 = 0xFFD600,
        Amber700 = 0xFFAB00, Orange700 = 0xFF6D00, DeepOrange700 = 0xDD2C00
    }

    public class ColorScheme
    {
        /// <summary>
        /// Keeps only the primary colour, made opaque; MaterialSkin also derives dark, light,
        /// accent and text colours from the other arguments.
        /// </summary>
        public ColorScheme(Primary primary, Primary darkPrimary, Primary lightPrimary, Accent accent, TextShade textShade)
        {
            PrimaryColor = Color.FromArgb(unchecked((int)0xFF000000) | (int)primary);
        }

        public Color PrimaryColor { get; }
    }

    public class MaterialSkinManager
    {
        public enum Themes { LIGHT }

        public static MaterialSkinManager Instance { get; } = new MaterialSkinManager();

        readonly List<MaterialForm> forms = new List<MaterialForm>();
        Themes theme = Themes.LIGHT;

        MaterialSkinManager() { }

        public ColorScheme ColorScheme { get; set; } =
            new ColorScheme(Primary.Green700, Primary.Green400, Primary.Green900, Accent.Green700, TextShade.WHITE);

        public Themes Theme
        {
            get { return theme; }
            set { theme = value; forms.ForEach(Apply); }
        }

        public void AddFormToManage(MaterialForm materialForm)
        {
            if (forms.Contains(materialForm)) return;
            forms.Add(materialForm);
            materialForm.FormClosed += (s, e) => forms.Remove(materialForm);
            Apply(materialForm);
        }

        /// <summary>
        /// One fixed light grey whatever Theme or ColorScheme is; MaterialSkin restyles forms from
        /// both, and also offers a DARK theme.
        /// </summary>
        void Apply(MaterialForm form)
        {
            form.BackColor = Color.FromArgb(242, 242, 242);
        }
    }
}
