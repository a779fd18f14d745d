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
                if (!int.TryParse(TextWith(keyInput), NumberStyles.AllowLeadingSign, numberFormatInfo, out _))
                    e.Handled = true;
            }
            else if (keyInput.Equals(negativeSign) && (this.SelectionStart == 0) && !TextWith("").StartsWith(negativeSign))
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

        /// <summary>
        /// The text as it reads once input takes the place of the selection.
        /// </summary>
        private string TextWith(string input) => Text.Remove(SelectionStart, SelectionLength).Insert(SelectionStart, input);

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
                    if (!int.TryParse(TextWith(text), NumberStyles.AllowLeadingSign, CultureInfo.CurrentCulture, out _)) //so must be the text it makes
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
