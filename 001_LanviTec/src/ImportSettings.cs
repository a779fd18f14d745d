// SHELL: written by its own issue.
using System.Collections.Generic;
using LanviTec.Models;
using MaterialSkin.Controls;
using Models;

namespace LanviTec
{
    public class ImportSettings : MyMaterialPopOp
    {
        public ImportSettings(string sessionName, string profileId) { }
    }
}
