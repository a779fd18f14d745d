// SHELL: written by its own issue.
using System.Collections.Generic;
using LanviTec.Models;
using MaterialSkin.Controls;
using Models;

namespace LanviTec
{
    public class BlurSettings : MyMaterialPopOp
    {
        public BlurSettings(MainUC mainUC) { }
    }
}
