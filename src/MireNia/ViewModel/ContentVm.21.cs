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
    /// Writing parameters, groups, scenes and device numbers, and reading parameters back.
    /// </summary>
    public partial class ContentVm
    {
        private void WriteGroup()
        {
            throw new NotImplementedException("issue 7");
        }

        private void WriteScene()
        {
            throw new NotImplementedException("issue 7");
        }

        private Task DownLoadDeviceNum(byte busNo)
        {
            throw new NotImplementedException("issue 7");
        }

        private Task DownLoadDeviceNumSingle(DaliDevice device)
        {
            throw new NotImplementedException("issue 7");
        }

        private void WriteTimerParameters()
        {
            throw new NotImplementedException("issue 7");
        }

        private void ReadDaliDeviceParameters()
        {
            throw new NotImplementedException("issue 7");
        }

        private void ReadTimerParameters()
        {
            throw new NotImplementedException("issue 7");
        }

        private void ReadInstanceType(DaliDevice device)
        {
            throw new NotImplementedException("issue 7");
        }

        private int ConfirmDeviceType(byte type1, byte type2)
        {
            throw new NotImplementedException("issue 7");
        }

        private void CalculateWriteTime(int deviceType)
        {
            throw new NotImplementedException("issue 7");
        }

        private void timerDaliDeviceWrite_Tick(object sender, System.Timers.ElapsedEventArgs e)
        {
            throw new NotImplementedException("issue 7");
        }

        private void StopDaliDeviceReadTimer()
        {
            throw new NotImplementedException("issue 7");
        }

        private void StopDaliDeviceWriteTimer()
        {
            throw new NotImplementedException("issue 7");
        }

        private void UnlockMemoryBank(byte busNo, int shortAddress, bool isCgDevice, uint memoryBank)
        {
            throw new NotImplementedException("issue 7");
        }

        private void TerminateMemoryBank(byte busNo, int shortAddress, bool isCgDevice)
        {
            throw new NotImplementedException("issue 7");
        }
    }
}
