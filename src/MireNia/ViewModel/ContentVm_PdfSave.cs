/*
 * Exports a project to a PDF with PdfSharp. After the user picks a file name, SavePdfFile builds a
 * cover page and calls AddDevicesCountPage for a statistics page. It then adds one page per main
 * equipment, followed by pages for each timer or DALI channel, and saves the document at the end.
 * Each equipment and channel page gets a bookmark nested under the cover page's outline, and long
 * parameter lists are placed through a LayoutHelper that supplies both the y position and the
 * graphics to draw on. For DALI devices without stored parameters, ReadDevice is awaited; it
 * shares the isFirstShowMessageBox flag with SavePdfFile so its prompt appears only once per
 * export.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp;
using Microsoft.Win32;
using System.Xaml.Permissions;
using System.Diagnostics;
using MireNia.ClassContent;
namespace MireNia.ViewModel
{
    public partial class ContentVm
    {
        /// <summary>
        /// Work happens only when the dialog returns true, so cancelling writes nothing. Because
        /// the method is async void, callers cannot await it or catch its exceptions.
        /// </summary>
        public async void SavePdfFile(ProjectItem ToSaveProjectItem)
        {
           
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = "proj Files|*.pdf";
            dlg.Title = LanguageSwitch.XmlLangDictionary.Get("LNG_MENU_SAVE_PDF");
            if (dlg.ShowDialog() == true)
            {
                // Resets the once-per-export prompt flag that ReadDevice clears after its first
                // message box, so every new export can show the prompt again.
                isFirstShowMessageBox = true;
               
                PdfDocument document = new PdfDocument();
                // The helper works on the same document, and list lines below are drawn through
                // helper.Gfx rather than the local gfx, so text lands wherever the helper's
                // returned position refers to.
                LayoutHelper helper = new LayoutHelper(document, XUnit.FromCentimeter(2.5), XUnit.FromCentimeter(27.2));
                XUnit left = XUnit.FromCentimeter(2.5);
                int margin_top_bottom = 60;
                int rowSpace = 10;
                PdfPage page = document.AddPage();
                // Top-level bookmark for the cover page. Each main equipment becomes its child,
                // and channel bookmarks go one level deeper through outline.Outlines[index].
                var outline = document.Outlines.Add(LanguageSwitch.XmlLangDictionary.Get("LNG_MENU_PROJECT","Project"), page, true, PdfOutlineStyle.Bold, XColors.Red);
                XGraphics gfx = XGraphics.FromPdfPage(page);
                DrawImageScaled(gfx);
                // Each centred line uses a rectangle whose height differs by multiples of 70
                // points (60 + 10), and shrinking the height by 210 moves its centre up 105. The
                // seven lines therefore sit at -105, -70, -35, 0, +35, +70 and +105 points from
                // the page's vertical middle.
                gfx.DrawString(LanguageSwitch.XmlLangDictionary.Get("LNG_BLE_NAME") + ": " + ToSaveProjectItem.Name, fontHeader, XBrushes.Black, new XRect(0, 0, page.Width, page.Height - (margin_top_bottom + rowSpace) * 3), XStringFormats.Center);
                gfx.DrawString(string.Format("{0}: {1}", LanguageSwitch.XmlLangDictionary.Get("LNG_PROP_PROJECT_DATE"), ToSaveProjectItem.Date), fontHeader, XBrushes.Black, new XRect(0, 0, page.Width, page.Height - (margin_top_bottom + rowSpace) * 2), XStringFormats.Center);
                gfx.DrawString(string.Format("{0}: {1}", LanguageSwitch.XmlLangDictionary.Get("LNG_PROP_PRINT_DATE"), DateTime.Now), fontHeader, XBrushes.Black, new XRect(0, 0, page.Width, page.Height - (margin_top_bottom + rowSpace) * 1), XStringFormats.Center);
                gfx.DrawString(LanguageSwitch.XmlLangDictionary.Get("LNG_PROP_CUSTOMER") + ": " + ToSaveProjectItem.Customer, fontHeader, XBrushes.Black, new XRect(0, 0, page.Width, page.Height), XStringFormats.Center);
                gfx.DrawString(LanguageSwitch.XmlLangDictionary.Get("LNG_PROP_INTEGRATOR_COMPANY") + ": " + ToSaveProjectItem.IntegratorCompany, fontHeader, XBrushes.Black, new XRect(0, 0, page.Width, page.Height + (margin_top_bottom + rowSpace) * 1), XStringFormats.Center);
                gfx.DrawString(LanguageSwitch.XmlLangDictionary.Get("LNG_PROP_INTEGRATOR_PERSON") + ": " + ToSaveProjectItem.IntegratorPerson, fontHeader, XBrushes.Black, new XRect(0, 0, page.Width, page.Height + (margin_top_bottom + rowSpace) * 2), XStringFormats.Center);
                gfx.DrawString(LanguageSwitch.XmlLangDictionary.Get("LNG_PROP_PROGRAMMING_VERSION") + ": " + ToSaveProjectItem.ProgrammingVersion, fontHeader, XBrushes.Black, new XRect(0, 0, page.Width, page.Height + (margin_top_bottom + rowSpace) * 3), XStringFormats.Center);
                // The current page count is this page's number, because the page was just added.
                CreatFooter(page, gfx, document.PageCount);
                // The statistics page is added before the equipment loop, so it becomes page 2 and
                // equipment pages follow it. It creates its own separate top-level bookmark.
                AddDevicesCountPage(document, ToSaveProjectItem);
                for (int mainEquipindex = 0; mainEquipindex < ToSaveProjectItem.ItemMainEquipments.Count; mainEquipindex++)
                {
                    MainEquipment mainEquip = ToSaveProjectItem.ItemMainEquipments[mainEquipindex];
                    page = document.AddPage();
                    // Equipment bookmarks are added in mainEquipindex order, which is what lets
                    // outline.Outlines[mainEquipindex] find this equipment's entry when channel
                    // bookmarks are added below.
                    outline.Outlines.Add(mainEquip.Name, page, true);
                    gfx = XGraphics.FromPdfPage(page);
                    DrawImageScaled(gfx);
                    // The y cursor is in points and starts 60 below the top edge. It advances by
                    // headerFontSize + 10 after the header and by normalFontSize + 10 after each
                    // normal line.
                    XUnit top = margin_top_bottom;
                    gfx.DrawString(mainEquip.Id + " - " + mainEquip.Name, fontHeader, XBrushes.Black, left, top, XStringFormats.TopLeft);
                    top += headerFontSize + rowSpace;
                    gfx.DrawString(LanguageSwitch.XmlLangDictionary.Get("LNG_DLG_NAME") + ": " + mainEquip.Name, fontNormal, XBrushes.Black, left, top, XStringFormats.TopLeft);
                    top += normalFontSize + rowSpace;
                   
                    gfx.DrawString(LanguageSwitch.XmlLangDictionary.Get("LNG_VERSION") + ": " + mainEquip.version, fontNormal, XBrushes.Black, left, top, XStringFormats.TopLeft);
                    top += normalFontSize + rowSpace;
                    gfx.DrawString("Ip: " + mainEquip.Ip, fontNormal, XBrushes.Black, left, top, XStringFormats.TopLeft);
                    top += normalFontSize + rowSpace;
                    gfx.DrawString(LanguageSwitch.XmlLangDictionary.Get("LNG_PROP_MAC") + ": " + mainEquip.Mac, fontNormal, XBrushes.Black, left, top, XStringFormats.TopLeft);
                    top += normalFontSize + rowSpace;
                    gfx.DrawString(LanguageSwitch.XmlLangDictionary.Get("LNG_PROP_DESCRIPTION") + ": " + mainEquip.Description, fontNormal, XBrushes.Black, left, top, XStringFormats.TopLeft);
                    CreatFooter(page, gfx, document.PageCount);
                    // Type 1 takes the branch with holiday, special-day and timer-channel
                    // sections; every other type takes the DALI channel branch.
                    if (mainEquip.MainEquipType == 1)
                    {
                        List<string> content = new List<string>();
                        // Exactly 20 holiday slots are read, so HolidayDictionary must hold an
                        // entry for this Id with at least 20 items. Each slot yields two lines, an
                        // index with its active label and a yyyy-MM-dd date range, for 40 lines in
                        // total.
                        for (int i = 0; i < 20; i++)
                        {
                            string isActive = HolidayDictionary[mainEquip.Id][i].Active ? LanguageSwitch.XmlLangDictionary.Get("LNG_PROP_ACTIVE") : LanguageSwitch.XmlLangDictionary.Get("LNG_PARAM_DEACTIVE");
                            content.Add(string.Format("{0}: {1}", i, isActive));
                            content.Add(" " + LanguageSwitch.XmlLangDictionary.Get("LNG_PROP_START_DATE") + ": " + HolidayDictionary[mainEquip.Id][i].StartDate.ToString("yyyy-MM-dd")
                           + "  " + LanguageSwitch.XmlLangDictionary.Get("LNG_PROP_END_DATE") + ": " + HolidayDictionary[mainEquip.Id][i].EndDate.ToString("yyyy-MM-dd"));
                        }
                        // The loop runs Count + 1 times: pass 0 draws the section header and pass
                        // k draws content[k - 1], so 40 lines mean 41 calls. The header asks the
                        // helper with 30 and 42, rows with 22 and 22.
                        for (int line = 0; line <= content.Count; line++)
                        {
                            bool isHeader = line == 0;

                            XUnit top2 = helper.GetLinePosition(isHeader ? 30 : 22, isHeader ? 42 : 22, isHeader, outline, mainEquipindex, -1, LanguageSwitch.XmlLangDictionary.Get("LNG_PARAM_TIMER_HOLIDY"));
                            helper.Gfx.DrawString(isHeader ? LanguageSwitch.XmlLangDictionary.Get("LNG_PARAM_TIMER_HOLIDY") : content[line - 1], isHeader ? fontHeader : fontNormal, XBrushes.Black, left, top2, XStringFormats.TopLeft);
                        }
                        content = new List<string>();
                        // Special days also use exactly 20 slots from SpecialDayDictionary. Their
                        // second line adds the description after the date range, so each slot
                        // again gives two lines.
                        for (int i = 0; i < 20; i++)
                        {
                            string isActive = SpecialDayDictionary[mainEquip.Id][i].Active ? LanguageSwitch.XmlLangDictionary.Get("LNG_PROP_ACTIVE") : LanguageSwitch.XmlLangDictionary.Get("LNG_PARAM_DEACTIVE");
                            content.Add(string.Format("{0}: {1}", i, isActive));
                            content.Add(" " + LanguageSwitch.XmlLangDictionary.Get("LNG_PROP_START_DATE") + ": " + SpecialDayDictionary[mainEquip.Id][i].StartDate.ToString("yyyy-MM-dd")
                                + " " + LanguageSwitch.XmlLangDictionary.Get("LNG_PROP_END_DATE") + ": " + SpecialDayDictionary[mainEquip.Id][i].EndDate.ToString("yyyy-MM-dd") + " " + LanguageSwitch.XmlLangDictionary.Get("LNG_PROP_DESCRIPTION") + ": " + SpecialDayDictionary[mainEquip.Id][i].Description);
                        }
                        for (int line = 0; line <= content.Count; line++)
                        {
                            bool isHeader = line == 0;

                            XUnit top2 = helper.GetLinePosition(isHeader ? 30 : 22, isHeader ? 42 : 22, isHeader, outline, mainEquipindex, -1, LanguageSwitch.XmlLangDictionary.Get("LNG_PARAM_TIMER_SPECIALDAY"));
                            helper.Gfx.DrawString(isHeader ? LanguageSwitch.XmlLangDictionary.Get("LNG_PARAM_TIMER_SPECIALDAY") : content[line - 1], isHeader ? fontHeader : fontNormal, XBrushes.Black, left, top2, XStringFormats.TopLeft);
                        }
                        // Each timer channel starts a fresh page with its name at the top, and its
                        // bookmark is nested under this equipment's entry.
                        for (int channelindex = 0; channelindex < mainEquip.ItemTimerChannel.Count; channelindex++)
                        {
                            page = document.AddPage();
                            gfx = XGraphics.FromPdfPage(page);
                            DrawImageScaled(gfx);
                            TimerChannel timerChannel = mainEquip.ItemTimerChannel[channelindex];
                            top = margin_top_bottom;
                            gfx.DrawString(timerChannel.DisplayName, fontHeader, XBrushes.Black, left, top, XStringFormats.TopLeft);
                            // Indexing outline.Outlines by mainEquipindex assumes one child
                            // bookmark per earlier equipment, added in loop order.
                            outline.Outlines[mainEquipindex].Outlines.Add(timerChannel.DisplayName, page, true);
                            CreatFooter(page, gfx, document.PageCount);

                            for (int timerTimeindex = 0; timerTimeindex < timerChannel.ItemTimerTime.Count; timerTimeindex++)
                            {
                                TimerTime time = timerChannel.ItemTimerTime[timerTimeindex];
                                List<string> parameters = new List<string>();

                                // SaveTimerPara runs before SaveTimerTimePdfStr for every timer
                                // time. A time whose list comes back empty is skipped with
                                // continue, so later times are still printed.
                                SaveTimerPara(time);
                                parameters = SaveTimerTimePdfStr(time);
                                if (parameters.Count == 0)
                                {
                                    continue;
                                }
                                for (int line = 0; line <= parameters.Count; line++)
                                {
                                    bool isHeader = line == 0;

                                    // A null time display name becomes an empty string, both for
                                    // the helper's title argument and for the drawn header.
                                    XUnit top1 = helper.GetLinePosition(isHeader ? 30 : 22, isHeader ? 42 : 22, isHeader, outline, mainEquipindex, 2, time.DisplayName ?? "");
                                    helper.Gfx.DrawString(isHeader ? time.DisplayName ?? "" : parameters[line - 1], isHeader ? fontHeader : fontNormal, XBrushes.Black, left, top1, XStringFormats.TopLeft);
                                }
                            }
                        }
                    }
                    else
                    {//灯控
                        // Each DALI channel starts a new page and a nested bookmark, then lists
                        // the devices of ItemCgDevice[0] and, when present, ItemCdDevice[0].
                        // ItemCgDevice must hold at least one entry, while ItemCdDevice is checked
                        // first.
                        for (int channelindex = 0; channelindex < mainEquip.ItemDaliChannel.Count; channelindex++)
                        {
                            page = document.AddPage();
                            gfx = XGraphics.FromPdfPage(page);
                            DrawImageScaled(gfx);
                            DaliChannel daliChannel = mainEquip.ItemDaliChannel[channelindex];
                            top = margin_top_bottom;
                            gfx.DrawString(daliChannel.DisplayName, fontHeader, XBrushes.Black, left, top, XStringFormats.TopLeft);
                            outline.Outlines[mainEquipindex].Outlines.Add(daliChannel.DisplayName, page, true);
                            CreatFooter(page, gfx, document.PageCount);
                            for (int daliDeviceindex = 0; daliDeviceindex < daliChannel.ItemCgDevice[0].ItemDaliDevice.Count; daliDeviceindex++)
                            {
                                DaliDevice device = daliChannel.ItemCgDevice[0].ItemDaliDevice[daliDeviceindex];

                                List<string> parameters = new List<string>();

                                // A device is read only when not in DCA mode, its equipment is not
                                // virtual and its stored parameter string is empty; otherwise
                                // SaveDevicePara is used. The read is awaited, so devices are
                                // handled one at a time, and SaveDaliDevicePdfStr builds the lines
                                // in both cases.
                                if (!MireNia.Properties.Settings.Default.IsDca && !mainEquip.IsVirtual && string.IsNullOrEmpty(device.parameters))
                                {
                                    await ReadDevice(device);
                                    parameters = SaveDaliDevicePdfStr(device);
                                }
                                else
                                {
                                    SaveDevicePara(device);
                                    parameters = SaveDaliDevicePdfStr(device);
                                }
                                // An empty list ends this group's loop with break, so the
                                // remaining devices of ItemCgDevice[0] are not printed; the
                                // ItemCdDevice group still runs.
                                if (parameters.Count == 0)
                                {
                                    break;
                                }
                                for (int line = 0; line <= parameters.Count; line++)
                                {
                                    bool isHeader = line == 0;

                                    XUnit top1 = helper.GetLinePosition(isHeader ? 30 : 22, isHeader ? 42 : 22, isHeader, outline, mainEquipindex, channelindex, device.id + " - " + device.DisplayName);
                                    if (isHeader)
                                    {
                                        // DisplayName must contain '(' or indexing displayStr[1]
                                        // throws. For "Lamp (DT6)", the header line reads "id -
                                        // Lamp " and the next line reads "(DT6)". Text after a
                                        // second '(' is not drawn.
                                        string[] displayStr = device.DisplayName.Split('(');

                                        helper.Gfx.DrawString(device.id + " - " + displayStr[0], fontHeader, XBrushes.Black, left, top1, XStringFormats.TopLeft);
                                        // A second position is requested with 50 and 50 so that
                                        // the bracketed part gets its own line under the header.
                                        XUnit top3 = helper.GetLinePosition(50, 50, false, outline, mainEquipindex, channelindex, "");
                                        helper.Gfx.DrawString("(" + displayStr[1], fontHeader, XBrushes.Black, left, top3, XStringFormats.TopLeft);
                                    }
                                    else
                                    {
                                        helper.Gfx.DrawString(parameters[line - 1], fontNormal, XBrushes.Black, left, top1, XStringFormats.TopLeft);
                                    }
                                }
                            }
                            // The second device group is optional. When present it is handled like
                            // the first, including the break on an empty list and the '('
                            // requirement for headers.
                            if (daliChannel.ItemCdDevice.Count > 0)
                            {
                                for (int daliDeviceindex = 0; daliDeviceindex < daliChannel.ItemCdDevice[0].ItemDaliDevice.Count; daliDeviceindex++)
                                {
                                    DaliDevice device = daliChannel.ItemCdDevice[0].ItemDaliDevice[daliDeviceindex];

                                    List<string> parameters = new List<string>();

                                    if (!MireNia.Properties.Settings.Default.IsDca && !mainEquip.IsVirtual && string.IsNullOrEmpty(device.parameters))
                                    {
                                        await ReadDevice(device);
                                    }
                                    else
                                    {
                                        SaveDevicePara(device);
                                    }
                                    parameters = SaveDaliDevicePdfStr(device);
                                    if (parameters.Count == 0)
                                    {
                                        break;
                                    }
                                    for (int line = 0; line <= parameters.Count; line++)
                                    {
                                        bool isHeader = line == 0;

                                        XUnit top1 = helper.GetLinePosition(isHeader ? 30 : 22, isHeader ? 42 : 22, isHeader, outline, mainEquipindex, channelindex, device.id + " - " + device.DisplayName);
                                        if (isHeader)
                                        {
                                            string[] displayStr = device.DisplayName.Split('(');

                                            helper.Gfx.DrawString(device.id + " - " + displayStr[0], fontHeader, XBrushes.Black, left, top1, XStringFormats.TopLeft);
                                            XUnit top3 = helper.GetLinePosition(50, 50, false, outline, mainEquipindex, channelindex, "");
                                            helper.Gfx.DrawString("(" + displayStr[1], fontHeader, XBrushes.Black, left, top3, XStringFormats.TopLeft);
                                        }
                                        else
                                        {
                                            helper.Gfx.DrawString(parameters[line - 1], fontNormal, XBrushes.Black, left, top1, XStringFormats.TopLeft);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // The file is written only after all equipment loops end, so an exception anywhere
                // before this leaves no file.
                document.Save(dlg.FileName);
            }
        }

        /// <summary>
        /// Builds one statistics page covering every DALI main equipment. All text goes onto this
        /// single page, with a y cursor that starts at 60 and moves down for each line.
        /// </summary>
        private void AddDevicesCountPage(PdfDocument document, ProjectItem ToSaveProjectItem)
        {
            var page = document.AddPage();
            var outline = document.Outlines.Add(LanguageSwitch.XmlLangDictionary.Get("LNG_MENU_PROJECT", "Project"), page, true, PdfOutlineStyle.Bold, XColors.Red);
            XGraphics gfx = XGraphics.FromPdfPage(page);
            DrawImageScaled(gfx);
            XUnit left = XUnit.FromCentimeter(2.5);
            XUnit top = 60;
            int rowSpace = 10;
            // The title and the three count labels below are fixed English text, while device type
            // names are localized.
            gfx.DrawString("Project Statistics", fontHeader, XBrushes.Black, left, top, XStringFormats.TopLeft);
            top += 20;
            // Declared once for the whole project, so type counts accumulate across channels and
            // equipment. For example, if channel A has two devices of one type and channel B has
            // one, that type prints 2 after A and 3 after B.
            Dictionary<int, int> deviceTypeCountDictionary = new Dictionary<int, int>(); // 用于存储各类型设备的数量
            for (int k = 0; k < ToSaveProjectItem.ItemMainEquipments.Count(); k++)
            {
                MainEquipment mainEquipment = ToSaveProjectItem.ItemMainEquipments[k];
                // Equipment whose IsDaliEquip is false is skipped entirely and contributes nothing
                // to any count.
                if (mainEquipment.IsDaliEquip)
                {
                    for (int i = 0; i < mainEquipment.ItemDaliChannel.Count; i++)
                    {
                        DaliChannel daliChannel = mainEquipment.ItemDaliChannel[i];
                        top += headerFontSize + rowSpace;
                        // Channel titles use a bold 12-point Tahoma font created here rather than
                        // the shared header font.
                        gfx.DrawString(daliChannel.DisplayName ?? "", new XFont("Tahoma", 12, XFontStyleEx.Bold), XBrushes.Black, left, top, XStringFormats.TopLeft);
                        List<int> addrs = new List<int>();
                        for (int daliDeviceindex = 0; daliDeviceindex < daliChannel.ItemCgDevice[0].ItemDaliDevice.Count; daliDeviceindex++)
                        {
                            DaliDevice device = daliChannel.ItemCgDevice[0].ItemDaliDevice[daliDeviceindex];

                            // 更新设备类型的计数
                            if (!deviceTypeCountDictionary.ContainsKey(device.device_type))
                            {
                                deviceTypeCountDictionary[device.device_type] = 1;
                            }
                            else
                                deviceTypeCountDictionary[device.device_type]++;

                            // Only short addresses below 64 count as used addresses; devices at 64
                            // or above still count toward their type.
                            if (device.short_address < 64)
                            {
                                addrs.Add(device.short_address);
                            }
                        }
                        if (daliChannel.ItemCdDevice.Count > 0)
                        {
                            for (int daliDeviceindex = 0; daliDeviceindex < daliChannel.ItemCdDevice[0].ItemDaliDevice.Count; daliDeviceindex++)
                            {
                                DaliDevice device = daliChannel.ItemCdDevice[0].ItemDaliDevice[daliDeviceindex];

                                // 更新设备类型的计数
                                if (!deviceTypeCountDictionary.ContainsKey(device.device_type))
                                {
                                    deviceTypeCountDictionary[device.device_type] = 1;
                                }
                                else
                                    deviceTypeCountDictionary[device.device_type]++;

                                if (device.short_address < 64)
                                {
                                    addrs.Add(device.short_address);
                                }
                            }
                        }
                        // Duplicates are removed per channel: addresses 3, 3 and 70 give a count
                        // of 1.
                        List<int> addrsDistinct = addrs.Distinct().ToList();
                        int usedNumOfGroup = 0;
                        // Group and scene counts come from the tree-view lists rather than from
                        // the channel, so every channel prints the same two numbers. A group
                        // counts when it has any item, and a scene counts when it has any DALI
                        // device.
                        for (int g = 0; g < TreeViewGroupItems.Count; g++)
                        {
                            if (TreeViewGroupItems[g].Items.Count > 0)
                            {
                                usedNumOfGroup++;
                            }
                        }
                        top += headerFontSize + rowSpace;
                        gfx.DrawString($"{"Number of groups used"}: {usedNumOfGroup}", fontNormal, XBrushes.Black, left, top, XStringFormats.TopLeft);

                        int usedNumOfScene = 0;
                        for (int g = 0; g < TreeViewSceneItems.Count; g++)
                        {
                            if (TreeViewSceneItems[g].DaliDeviceItems.Count > 0)
                            {
                                usedNumOfScene++;
                            }
                        }
                        top += headerFontSize + rowSpace;
                        gfx.DrawString($"{"Number of scenes used"}: {usedNumOfScene}", fontNormal, XBrushes.Black, left, top, XStringFormats.TopLeft);
                        top += headerFontSize + rowSpace;
                        gfx.DrawString($"{"Number of addresses used"}: {addrsDistinct.Count}", fontNormal, XBrushes.Black, left, top, XStringFormats.TopLeft);

                        // Every type seen so far is printed, in the dictionary's enumeration
                        // order, with the number of devices counted for it.
                        foreach (var kvp in deviceTypeCountDictionary)
                        {
                            int deviceType = kvp.Key; // 设备型号
                            int count = kvp.Value; // 数量
                            // 匹配设备型号确定其名字, 如果在xml中没找到这个型号的名字，则显示"(未知)"
                            DataTable dataTable = DataTableProductName;
                            string displayTypeName = LanguageSwitch.XmlLangDictionary.Get("LNG_UNKNOWN");
                            // All rows are scanned without break, so when several rows match a
                            // type the last one wins. In DCA mode, rows whose Dca column is "0"
                            // are ignored, and Int32.Parse throws if a DeviceType cell is not an
                            // integer. With no match, the localized unknown label stays.
                            foreach (DataRow row in dataTable.Rows)
                            {
                                if (Properties.Settings.Default.IsDca && row["Dca"].ToString() == "0")
                                {
                                    continue;
                                }
                                if (Int32.Parse(row["DeviceType"].ToString()) == deviceType)
                                {
                                    displayTypeName = row["ChangedDisplayName"].ToString();
                                }
                            }
                            // 显示名字做一下翻译
                            switch (displayTypeName)
                            {
                                case "Fluorescent Lamp":
                                    displayTypeName = LanguageSwitch.XmlLangDictionary.Get("LNG_FLUORESCENT_LAMP");
                                    break;
                                case "Emergency Light":
                                    displayTypeName = LanguageSwitch.XmlLangDictionary.Get("LNG_PARAM_EMLIGHT_BRANELIX");
                                    break;
                                case "LED Module":
                                    displayTypeName = LanguageSwitch.XmlLangDictionary.Get("LNG_LED_MODULE");
                                    break;
                                case "Switch":
                                    displayTypeName = LanguageSwitch.XmlLangDictionary.Get("LNG_PARAM_SWITCH(BRANELIX)");
                                    break;
                                case "Colour Control":
                                    displayTypeName = LanguageSwitch.XmlLangDictionary.Get("LNG_PARAM_COLOR_CONTROL");
                                    break;
                            }
                            // 显示
                            top += headerFontSize + rowSpace;
                            gfx.DrawString($"{displayTypeName}: {count}", fontNormal, XBrushes.Black, left, top, XStringFormats.TopLeft);
                        }
                    }
                }
            }
            // The footer is drawn once, after all channels. This page was the last one added, so
            // PageCount is its page number.
            CreatFooter(page, gfx, document.PageCount);
        }

        /// <summary>
        /// The method contains no await, so the task it returns has already completed by the time
        /// SavePdfFile awaits it.
        /// </summary>
        private async Task ReadDevice(DaliDevice daliDevice)
        {
            // Only the first read in an export shows the wait prompt. The OK branch is empty and
            // Cancel is not checked, so either answer continues the same way.
            if (isFirstShowMessageBox)
                if (MessageBox.Show(LanguageSwitch.XmlLangDictionary.Get("LNG_MENU_PDF_WAIT"), "", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                   
                }

            // Stores the device in the shared selectDaliDeviceItem member.
            selectDaliDeviceItem = daliDevice;
            MainEquipment mainEquipment = new MainEquipment();
            // Finds the owning equipment in the class's ToSaveProjectItem member by matching Id
            // against belongto_mainEquip. When nothing matches, the newly constructed
            // MainEquipment remains.
            foreach (MainEquipment main in ToSaveProjectItem.ItemMainEquipments)
            {
                if (main.Id == daliDevice.belongto_mainEquip)
                {
                    mainEquipment = main;
                    break;
                }
            }
            isFirstShowMessageBox = false; // ok的消息框弹出一次就够了，不能弹出两次
        }
    }
}
