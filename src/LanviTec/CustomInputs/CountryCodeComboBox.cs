/*
 * Drop-down of the countries in country.json, shown as "name (+code)"; the first entry means no code.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MaterialSkin.Controls;

namespace LanviTec.CustomInputs
{
    public class CountryCodeComboBox : MaterialComboBox
    {
        private readonly List<string> countryCodes;

        public CountryCodeComboBox()
        {
            var countries = Utils.bindCountryCodes();
            countryCodes = countries.Keys.ToList();
            DropDownStyle = ComboBoxStyle.DropDownList;
            Items.AddRange(countries.Select(c => c.Key == "0" ? Strings.CountryCode : c.Value + " (+" + c.Key + ")").ToArray());
            SelectedIndex = 0;
        }

        /// <summary>
        /// The chosen dial code without "+", or "" for no code.
        /// </summary>
        public string SelectedCode => SelectedIndex > 0 ? countryCodes[SelectedIndex] : "";
    }
}
