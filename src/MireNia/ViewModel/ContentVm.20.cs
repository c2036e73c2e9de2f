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
    /// The connection to the gateway, device search, identify, replace and group identify.
    /// </summary>
    public partial class ContentVm
    {
        private Task<bool> CheckAndCreatConnection()
        {
            throw new NotImplementedException("issue 6");
        }

        private void DaliAddressingBaseInfoReceived(byte b0, byte b1, byte b2, byte b3, byte b4, byte b5, byte b6, byte b7)
        {
            throw new NotImplementedException("issue 6");
        }

        private void DaliAddressingAdditionalInfoReceived(byte b0, byte b1, byte b2, byte b3, byte b4, byte b5, byte b6, byte b7)
        {
            throw new NotImplementedException("issue 6");
        }

        private void DaliAddressingAdditionalInfo2Received(byte b0, byte b1, byte b2, byte b3, byte b4)
        {
            throw new NotImplementedException("issue 6");
        }

        private void DaliAddressingSerialNumReceived(byte address, byte[] serialNo)
        {
            throw new NotImplementedException("issue 6");
        }

        private void SwitchDeviceIdentify(DaliDevice device)
        {
            throw new NotImplementedException("issue 6");
        }

        private Task StopAllDevicesIdentify()
        {
            throw new NotImplementedException("issue 6");
        }

        private bool IsReplaceViewOpen()
        {
            throw new NotImplementedException("issue 6");
        }

        private bool IsDaliCommandSelectOpen()
        {
            throw new NotImplementedException("issue 6");
        }

        private bool AreDevicesCanReplace(DaliDevice deviceIsBind, DaliDevice deviceDiscover)
        {
            throw new NotImplementedException("issue 6");
        }

        private void GroupMs(byte busNo, int index, int group, byte check, byte onOff)
        {
            throw new NotImplementedException("issue 6");
        }

        private void SetDaliProperties(IReadOnlyList<IPropertyInstance> properties, List<PropertyToSet> propertiesToSet, int? groupNum)
        {
            throw new NotImplementedException("issue 6");
        }
    }
}
