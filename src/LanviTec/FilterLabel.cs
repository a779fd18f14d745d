/*
 * Lists the account's labels; choosing one shows only the chats with that label.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using LanviTec.Models;
using MaterialSkin.Controls;

namespace LanviTec
{
    /// <summary>
    /// Loads the labels asynchronously when the form opens, skipping null entries. Each selection
    /// asks WPPHelper to filter the chat list by the chosen label's id. Closing calls
    /// filterLabelClosed.
    /// </summary>
    public class FilterLabel : MyMaterialPopOp
    {
        private readonly MainUC mainUC;
        public MaterialComboBox cboLabels;

        public FilterLabel(MainUC _mainUC)
        {
            mainUC = _mainUC;
            Text = Strings.FilterByLabel + " - " + mainUC.sessionName;
            ClientSize = new Size(320, 70);
            MaximizeBox = false;
            cboLabels = new MaterialComboBox { Location = new Point(12, 20), Width = 296, DropDownStyle = ComboBoxStyle.DropDownList };
            // The cast needs every item to be a LableModel; only such items are added on Load.
            cboLabels.SelectedIndexChanged += (s, e) => WPPHelper.filterchatsByLabel(mainUC.wv, ((LableModel)cboLabels.SelectedItem).id);
            Controls.Add(cboLabels);
            Load += async (s, e) => cboLabels.Items.AddRange((await mainUC.getAllLabels()).Where(l => l != null).ToArray());
            FormClosed += (s, e) => mainUC.filterLabelClosed();
        }
    }
}
