// SHELL: written by its own issue.
using System.Collections.Generic;
using LanviTec.Models;
using MaterialSkin.Controls;
using Models;

namespace LanviTec
{
    public class Translation : MyMaterialPopOp
    {
        public Translation(string message, string sourceCode, string targetCode) { }
    }
}
