// SHELL: written by its own issue.
using System.Collections.Generic;
using LanviTec.Models;
using MaterialSkin.Controls;
using Models;

namespace LanviTec
{
    public class RunBroadcast : MyMaterialPopOp
    {
        public RunBroadcast(BroadcastTransactionModel model, MainUC mainUC, string scheduleId, bool isTest) { }
    }
}
