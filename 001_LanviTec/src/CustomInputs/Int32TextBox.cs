using System.Globalization;
using System.Windows.Forms;

namespace LanviTec.CustomInputs
{
    public class Int32TextBox : TextBox
    {

        public Int32TextBox()
        {
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            NumberFormatInfo numberFormatInfo = CultureInfo.CurrentCulture.NumberFormat;
            string negativeSign = numberFormatInfo.NegativeSign;

            string keyInput = e.KeyChar.ToString();

            if (char.IsDigit(keyInput, 0))
            {
                // Digits are OK where the text stays an integer: not before the sign, not past Int32
                if (!int.TryParse(this.Text.Remove(this.SelectionStart, this.SelectionLength).Insert(this.SelectionStart, keyInput), NumberStyles.AllowLeadingSign, numberFormatInfo, out int value))
                    e.Handled = true;
            }
            else if (keyInput.Equals(negativeSign) && (this.SelectionStart == 0) && !this.Text.Remove(0, this.SelectionLength).StartsWith(negativeSign))
            {
                // Let the negative number go through (only at first position)
            }
            else if ((e.KeyChar == 22 || e.KeyChar == 3) && ((ModifierKeys & Keys.Control) == Keys.Control))
            {
                // Let the user copy and paste
            }
            else if (e.KeyChar == 8)
            {
                // backspace
            }
            else
            {
                // Swallow this invalid key
                e.Handled = true;
            }
        }

        protected override void WndProc(ref Message m)
        {
            const int wmPaste = 0x0302;

            if (m.Msg == wmPaste)
            {
                string text = Clipboard.GetText();
                if (string.IsNullOrEmpty(text))
                {
                    return;
                }

                // filter out non-valid numeric input: only integers are accepted
                if (text.IndexOf('+') >= 0 && SelectionStart != 0) //filter out the plus sign if pasted in non-initial position
                {
                    return;
                }
                else if (int.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.CurrentCulture, out int res))//it's valid integer, without spaces or line breaks
                {
                    if (res < 0 && SelectionStart != 0) //filter out negative integers if pasted in non-initial position
                    {
                        return;
                    }
                    if (!int.TryParse(Text.Remove(SelectionStart, SelectionLength).Insert(SelectionStart, text), NumberStyles.AllowLeadingSign, CultureInfo.CurrentCulture, out res)) //so must be the text it makes
                    {
                        return;
                    }
                }
                else
                {
                    return;
                }
            }

            base.WndProc(ref m);
        }
    }
}
