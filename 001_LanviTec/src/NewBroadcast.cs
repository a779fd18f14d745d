// SHELL: written by its own issue.
using System.Collections.Generic;
using LanviTec.Models;
using MaterialSkin.Controls;
using Models;

namespace LanviTec
{
    public class NewBroadcast : MyMaterialPopOp
    {
        public NewBroadcast(MainUC mainUC, bool isEdit, ScheduleModel schedule, List<string> selectedIds = null) { }
        public void fillSelectedIds(List<string> ids) { }
    }
}
