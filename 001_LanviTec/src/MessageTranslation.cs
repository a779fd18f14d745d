// SHELL: written by its own issue.
using System.Collections.Generic;
using LanviTec.Models;
using MaterialSkin.Controls;
using Models;

namespace LanviTec
{
    public class MessageTranslation : MyMaterialPopOp
    {
        public MessageTranslation(MainUC mainUC) { }
    }
}
