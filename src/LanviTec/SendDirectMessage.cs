/*
 * Sends a text to a number (country code + number) that need not be a saved contact.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using LanviTec.CustomInputs;
using MaterialSkin.Controls;

namespace LanviTec
{
    /// <summary>
    /// A popup form that sends one typed message to a number built from the selected country code
    /// and the typed digits. Closing the form notifies mainUC.
    /// </summary>
    public class SendDirectMessage : MyMaterialPopOp
    {
        private readonly MainUC mainUC;
        public CountryCodeComboBox cboCountry;
        public MaterialTextBox2 txtNumber;
        public MaterialMultiLineTextBox2 txtMessage;
        public MaterialButton btnSend;

        public SendDirectMessage(MainUC _mainUC)
        {
            mainUC = _mainUC;
            Text = Strings.SendDirectMessage + " - " + mainUC.sessionName;
            ClientSize = new Size(420, 280);
            MaximizeBox = false;
            cboCountry = new CountryCodeComboBox { Location = new Point(12, 12), Width = 396 };
            txtNumber = new MaterialTextBox2 { Hint = Strings.Number, Location = new Point(12, 52), Width = 396 };
            txtMessage = new MaterialMultiLineTextBox2 { Hint = Strings.Message, Location = new Point(12, 92), Size = new Size(396, 130) };
            btnSend = new MaterialButton { Text = Strings.Send, Location = new Point(12, 232) };
            // The click handler awaits send(), so its input checks and the snackbar run after each
            // click.
            btnSend.Click += async (s, e) => await send();
            Controls.AddRange(new Control[] { cboCountry, txtNumber, txtMessage, btnSend });
            FormClosed += (s, e) => mainUC.sendDirectMessageClosed();
        }

        public async Task send()
        {
            // If sanitizing leaves nothing, the number is rejected before anything is sent.
            string number = Utils.sanitizeNumber(txtNumber.Text);
            if (number == "")
            {
                Utils.showError(Strings.PleaseEnterNumber);
                return;
            }
            // A message made only of spaces or line breaks counts as empty.
            if (txtMessage.Text.Trim() == "")
            {
                Utils.showError(Strings.PleaseEnterMessage);
                return;
            }
            // The country code and the number are joined with no separator; for example, code "91"
            // and number "12345" give "9112345". The message text is sent as typed, without
            // trimming.
            await mainUC.sendMessage(cboCountry.SelectedCode + number, txtMessage.Text, 0);
            // The confirmation snackbar appears only after sendMessage has completed without
            // throwing.
            new MaterialSnackBar(Strings.MessageSent, Strings.OK, true).Show(this);
        }
    }
}
