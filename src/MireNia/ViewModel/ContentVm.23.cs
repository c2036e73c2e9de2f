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
    /// The parameter rules and labels the content view shows.
    /// </summary>
    public partial class ContentVm
    {
        private void GenerateGroupStr(DaliDevice device)
        {
            throw new NotImplementedException("issue 9");
        }

        private void GenerateSceneStr(DaliDevice device)
        {
            throw new NotImplementedException("issue 9");
        }

        private void Parameter132Available(DaliDevice device, Parameter parameter)
        {
            throw new NotImplementedException("issue 9");
        }
    }
}
