// SHELL: written by its own issue.
using System.Collections.Generic;
using LanviTec.Models;
using MaterialSkin.Controls;
using Models;

namespace LanviTec
{
    public class GroupGuard : MyMaterialPopOp
    {
        public GroupGuard(MainUC mainUC) { }
        public void init() { }
        public void gotNewMessage(IncommingMessageModel msg) { }
    }
}
