// Stand-in for MaterialSkin.2 controls: plain WinForms controls with the library's properties.
using System.Drawing;
using System.Windows.Forms;

namespace MaterialSkin.Controls
{
    /// <summary>
    /// A plain Form with the system border; MaterialSkin's MaterialForm draws its own themed
    /// header.
    /// </summary>
    public class MaterialForm : Form { }

    public class MaterialCard : Panel
    {
        public int Depth { get; set; }
        public MouseState MouseState { get; set; }
    }

    /// <summary>
    /// Icon, Type, HighEmphasis and the rest are only stored, so this draws as a plain Button;
    /// MaterialSkin paints them.
    /// </summary>
    public class MaterialButton : Button
    {
        public enum MaterialButtonDensity { Default }
        public enum MaterialButtonType { Outlined, Contained }

        public MaterialButtonDensity Density { get; set; }
        public int Depth { get; set; }
        public bool HighEmphasis { get; set; }
        public Image Icon { get; set; }
        public MouseState MouseState { get; set; }
        public Color NoAccentTextColor { get; set; }
        public MaterialButtonType Type { get; set; }
        public bool UseAccentColor { get; set; }
    }

    public class MaterialCheckbox : CheckBox
    {
        public int Depth { get; set; }
        public Point MouseLocation { get; set; }
        public MouseState MouseState { get; set; }
        public bool ReadOnly { get { return !AutoCheck; } set { AutoCheck = !value; } }
        public bool Ripple { get; set; }
    }

    public class MaterialSwitch : CheckBox
    {
        public int Depth { get; set; }
        public MouseState MouseState { get; set; }
    }

    public class MaterialRadioButton : RadioButton
    {
        public int Depth { get; set; }
        public MouseState MouseState { get; set; }
    }

    public class MaterialTabControl : TabControl
    {
        public int Depth { get; set; }
        public MouseState MouseState { get; set; }
    }

    public class MaterialComboBox : ComboBox { }

    public class MaterialLabel : Label { }

    public class MaterialListView : ListView
    {
        public MaterialListView()
        {
            View = View.Details;
            FullRowSelect = true;
        }
    }

    public class MaterialTextBox2 : TextBox
    {
        public string Hint { get; set; }
    }

    public class MaterialMultiLineTextBox2 : TextBox
    {
        public MaterialMultiLineTextBox2() { Multiline = true; }

        public bool AnimateReadOnly { get; set; }
        public int Depth { get; set; }
        public string Hint { get; set; }
        public MouseState MouseState { get; set; }
    }
}
