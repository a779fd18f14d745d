// SHELL: written by its own issue.
using System.Collections.Generic;
using LanviTec.Models;
using MaterialSkin.Controls;
using Models;

namespace LanviTec
{
    public class ExportSettings : MyMaterialPopOp
    {
        public ExportSettings(string sessionName, string profileId) { }
    }
}
