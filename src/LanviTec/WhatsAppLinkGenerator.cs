/*
 * Builds a click-to-chat link from a country code, a number and a message, shows it and copies it
 * to the clipboard.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using LanviTec.CustomInputs;
using MaterialSkin.Controls;

namespace LanviTec
{
    public class WhatsAppLinkGenerator : MyMaterialPopOp
    {
        private readonly MainUC mainUC;
        public CountryCodeComboBox cboCountry;
        public MaterialTextBox2 txtNumber, txtLink;
        public MaterialMultiLineTextBox2 txtMessage;
        public MaterialButton btnGenerate;

        public WhatsAppLinkGenerator(MainUC _mainUC)
        {
            mainUC = _mainUC;
            Text = Strings.WhatsAppLinkGenerator + " - " + mainUC.sessionName;
            ClientSize = new Size(420, 330);
            MaximizeBox = false;
            cboCountry = new CountryCodeComboBox { Location = new Point(12, 12), Width = 396 };
            txtNumber = new MaterialTextBox2 { Hint = Strings.Number, Location = new Point(12, 52), Width = 396 };
            txtMessage = new MaterialMultiLineTextBox2 { Hint = Strings.Message, Location = new Point(12, 92), Size = new Size(396, 120) };
            btnGenerate = new MaterialButton { Text = Strings.GenerateLink, Location = new Point(12, 222), AutoSize = true };
            btnGenerate.Click += btnGenerate_Click;
            txtLink = new MaterialTextBox2 { ReadOnly = true, Location = new Point(12, 276), Width = 396 };
            Controls.AddRange(new Control[] { cboCountry, txtNumber, txtMessage, btnGenerate, txtLink });
            FormClosed += (s, e) => mainUC.whatsAppLinkGeneratorClosed();
        }

        public void btnGenerate_Click(object sender, EventArgs e)
        {
            string number = Utils.sanitizeNumber(txtNumber.Text);
            if (number == "")
            {
                Utils.showError(Strings.PleaseEnterNumber);
                return;
            }
            string link = "https://wa.me/" + cboCountry.SelectedCode + number;
            if (txtMessage.Text != "")
            {
                link += "?text=" + Uri.EscapeDataString(txtMessage.Text);
            }
            txtLink.Text = link;
            Clipboard.SetText(link);
            new MaterialSnackBar(Strings.LinkCopied, Strings.OK, true).Show(this);
        }
    }
}
