using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Knx.Ets.Sdk.AddIns.AddInViews;
using MireNia.ClassContent;
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace MireNia.ViewModel
{
    /// <summary>
    /// Project, timer and gateway files, the backup file and the PDF report.
    /// </summary>
    public partial class ContentVm
    {
        private void SaveBackUpFile()
        {
            throw new NotImplementedException("issue 8");
        }

        private void SaveDevicePara(DaliDevice device)
        {
            throw new NotImplementedException("issue 8");
        }

        private void SaveTimerPara(TimerTime timerTime)
        {
            throw new NotImplementedException("issue 8");
        }

        private string TimerToJson(MainEquipment mainEquipment)
        {
            throw new NotImplementedException("issue 8");
        }

        private void JsonToTimer(string strJson, MainEquipment mainEquipment)
        {
            throw new NotImplementedException("issue 8");
        }

        private void ParaStrToParaList(CancellationToken token, DaliDevice device)
        {
            throw new NotImplementedException("issue 8");
        }

        private string DaliDeviceParasToJson(DaliDevice device)
        {
            throw new NotImplementedException("issue 8");
        }

        private void SortDaliDevice(int sortIndex)
        {
            throw new NotImplementedException("issue 8");
        }

        private void GenerateDeviceSceneList(DaliDevice device)
        {
            throw new NotImplementedException("issue 8");
        }

        private void AppToGateway(CancellationToken token, string strJson)
        {
            throw new NotImplementedException("issue 8");
        }

        private void BinToGateway(CancellationToken token, MainEquipment mainEquipment, byte channelId)
        {
            throw new NotImplementedException("issue 8");
        }

        private void CreatFooter(PdfPage page, XGraphics gfx, int pageCount)
        {
            throw new NotImplementedException("issue 8");
        }

        private void DrawImageScaled(XGraphics gfx)
        {
            throw new NotImplementedException("issue 8");
        }

        private List<string> SaveDaliDevicePdfStr(DaliDevice device)
        {
            throw new NotImplementedException("issue 8");
        }

        private List<string> SaveTimerTimePdfStr(TimerTime timerTime)
        {
            throw new NotImplementedException("issue 8");
        }
    }
}
