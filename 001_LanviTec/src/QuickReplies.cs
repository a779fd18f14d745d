// SHELL: written by its own issue.
using System.Collections.Generic;
using LanviTec.Models;
using MaterialSkin.Controls;
using Models;

namespace LanviTec
{
    public class QuickReplies : MyMaterialPopOp
    {
        public QuickReplies(string profileId, MainUC mainUC) { }
    }
}
