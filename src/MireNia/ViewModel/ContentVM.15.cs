/*
 * Reads parameters and identity data from DALI lighting devices over the bus and writes the
 * results into Parameter objects and DaliDevice records. ReadCrLight and ReadEmLight send
 * colour-light and emergency-light queries for one parameter at a time. Each one either fills in
 * the value or adds the parameter to missingParaList when a query gets no normal answer.
 * ReadDeviceType compares a device's recorded type with what the bus reports, using
 * CgDeviceTypeConfirm for CG devices, which in turn calls DaliInfoReadArticleNum for two part
 * numbers. ReadSerialNum and ReadVersionNum set DTR1 and DTR0, then query the device and compare
 * or store the answer bytes.
 */
using MireNia.ClassContent;
using System;
using System.Collections.Generic;
using System.IO.DaliClient;
using System.IO.DaliInfo;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;

namespace MireNia.ViewModel
{
    /// <summary>
    /// tabitem内部控件的ViewModel类
    /// </summary>
    public partial class ContentVm : ViewModelBase, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// CG彩灯参数读取
        /// </summary>
        /// <param name="daliClient">daliClient连接</param>
        /// <param name="daliDevice">daliDevice设备</param>
        /// <param name="p">read的参数</param>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="ArithmeticException"></exception>
        private void ReadCrLight(DaliClient daliClient, DaliDevice daliDevice, Parameter p)
        {
            //如果参数为场景、上电或系统故障照度则调用相应的读取指令
            if (p.Name.Contains("LNG_PARAM_SCENE_") || p.Name == "LNG_PARAM_POWERON_LEVEL" || p.Name == "LNG_PARAM_SYSFAIL_LEVEL")
            {
                // Stays -1 for the power-on and system-failure cases, so the SceneItems updates
                // further down only happen for scene parameters.
                int sceneNum = -1;
                // The power-on name contains "POWER" and the system-failure name contains "SYS",
                // so these substring tests pick the matching command; any remaining name that
                // passed the outer test is treated as a scene.
                if (p.Name.Contains("POWER"))
                {
                    // The read command is looked up by key in _readCommands, and its answer is
                    // kept in the shared _daliAnswer field, which the checks below read.
                    _daliAnswer = _readCommands["CG_QUERY_POWER_ON_LEVEL"].Read(daliClient, p, daliDevice,
                        daliDevice.belongto_ch, daliDevice.short_address, true, 0,
                        0, 0, 0);
                }
                else if (p.Name.Contains("SYS"))
                {
                    _daliAnswer = _readCommands["CG_QUERY_SYSTEM_FAILURE_LEVEL"].Read(daliClient, p,
                        daliDevice, daliDevice.belongto_ch, daliDevice.short_address, true, 0, 0, 0, 0);
                }
                else if (p.Name.Contains("SCENE"))
                {
                    // Every non-digit run is stripped out, so "LNG_PARAM_SCENE_3" becomes "3",
                    // sceneNum is 3, and the command key is CG_QUERY_SCENE_LEVEL_3.
                    sceneNum = int.Parse(Regex.Replace(p.Name, "[^0-9]+", ""));
                    _daliAnswer = _readCommands[$"CG_QUERY_SCENE_LEVEL_{sceneNum}"].Read(daliClient, p, daliDevice,
                        daliDevice.belongto_ch, daliDevice.short_address, true, 0, 0, 0, 0);
                }
                //判断dali指令是否返回正常数据,返回101或0xFF则视为未设置
                if (_daliAnswer.AnswerType == DaliAnswerType.Answer_Received_Normal)
                {
                    // A level byte of 101 or 0xff counts as not set and goes to the else branch,
                    // which marks the scene inactive and stores 101.
                    if (_daliAnswer.AnswerData[0] != 101 && _daliAnswer.AnswerData[0] != 0xff)
                    {
                        if (sceneNum >= 0)
                        {
                            // Only a scene with a set level is flagged active; SceneItems is
                            // indexed by the scene number taken from the name.
                            daliDevice.SceneItems[sceneNum].IsActive = true;
                        }
                        // The raw level byte is used as an index into the DACPToPercent table, so
                        // every byte from 0 to 254 except 101 needs an entry.
                        p.Value = AcceptanceTest.AcceptanceBase.DACPToPercent[_daliAnswer.AnswerData[0]];

                        // Selector 0xf0 asks which colour mode the device is in. The answer byte
                        // picks the branch below: 0x20 fills TcValue, 0x80 fills RgbValue and
                        // WValue, and 0xff resets all three. Any other byte leaves the colour
                        // fields unchanged and does not add to missingParaList.
                        DaliAnswer lightmodeAnswer = daliClient?.WriteToCGColorLight(daliDevice.belongto_ch,
                            (CGAddr)(byte)daliDevice.short_address,
                            cg_cr_cmd.QueryColorValue,
                            0xf0);

                        // With no normal answer to the mode query, the level in p.Value stays set
                        // but the parameter is still listed as missing.
                        if (lightmodeAnswer.AnswerType == DaliAnswerType.Answer_Received_Normal)
                        {
                            // In this mode the colour is a 16-bit number built from two queries,
                            // high byte first, then the DTR0 content as the low byte.
                            if (lightmodeAnswer.AnswerData[0] == 0x20)
                            {
                                // The answer to this query is read as the high byte, and the DTR0
                                // query that follows gives the low byte. If either gets no normal
                                // answer, the parameter is recorded as missing.
                                DaliAnswer dtrlAns = daliClient?.WriteToCGColorLight(daliDevice.belongto_ch,
                                    (CGAddr)(byte)daliDevice.short_address, cg_cr_cmd.QueryColorValue,
                                    0xe2);

                                DaliAnswer dtr0Ans = daliClient?.WriteToCGStandard(daliDevice.belongto_ch,
                                    (CGAddr)(byte)daliDevice.short_address, CGStdCmd.QueryContentDtr0);

                                // The null checks cover the case where daliClient is null and the
                                // conditional calls return null.
                                if (dtrlAns == null || dtrlAns.AnswerType != DaliAnswerType.Answer_Received_Normal ||
                                    dtr0Ans == null || dtr0Ans.AnswerType != DaliAnswerType.Answer_Received_Normal)
                                {
                                    missingParaList.Add(p);
                                }
                                else if (dtr0Ans.AnswerData[0] == 255)
                                {
                                    // A low byte of 255 clears TcValue to null instead of
                                    // computing a value.
                                    p.TcValue = null;
                                }
                                else
                                {
                                    // For example, high byte 0x01 and low byte 0x5E give 350, and
                                    // 1000000 / 350 gives 2857 with integer division. The two
                                    // bytes never exceed 0xFFFF, so the ushort cast does not
                                    // truncate.
                                    int value = (ushort)((dtrlAns.AnswerData[0] << 8) | dtr0Ans.AnswerData[0]);
                                    // A zero value skips the division, so TcValue keeps whatever
                                    // it held before.
                                    if (value != 0)
                                        p.TcValue = 1000000 / value;
                                }
                            }
                            else if (lightmodeAnswer.AnswerData[0] == 0x80)
                            {
                                // The four selectors are sent in this order, and each answer is
                                // routed to one channel by comparing the selector: 0xe9 to r, 0xea
                                // to g, 0xeb to b and 0xec to m.
                                var rgbwList = new List<uint> { 0xe9, 0xea, 0xeb, 0xec };
                                // These are the defaults that remain if a channel query fails; a
                                // failed query is skipped and does not add the parameter to
                                // missingParaList.
                                byte m = 0xfe, r = 0x00, g = 0x00, b = 0x00;
                                for (int i = 0; i < rgbwList.Count; ++i)
                                {
                                    // The loop reuses the shared _daliAnswer field, so after this
                                    // branch it holds the answer to the last selector, 0xec.
                                    _daliAnswer = daliClient?.WriteToCGColorLight(daliDevice.belongto_ch,
                                        (CGAddr)(byte)daliDevice.short_address, cg_cr_cmd.QueryColorValue,
                                        rgbwList[i]);
                                    if (_daliAnswer != null && _daliAnswer.AnswerType == DaliAnswerType.Answer_Received_Normal)
                                    {
                                        if (rgbwList[i] == 0xe9)
                                        {
                                            r = _daliAnswer.AnswerData[0];
                                        }
                                        else if (rgbwList[i] == 0xea)
                                        {
                                            g = _daliAnswer.AnswerData[0];
                                        }
                                        else if (rgbwList[i] == 0xeb)
                                        {
                                            b = _daliAnswer.AnswerData[0];
                                        }
                                        else if (rgbwList[i] == 0xec)
                                        {
                                            m = _daliAnswer.AnswerData[0];
                                        }
                                    }
                                }

                                // On a little-endian machine r ends up in the lowest byte, so
                                // r=0x10, g=0x20, b=0x30 gives 0x00302010. The fourth byte is
                                // always 0.
                                p.RgbValue = BitConverter.ToInt32(new byte[4] { r, g, b, 0 }, 0);
                                // WValue comes from the 0xec query, or stays at the default 0xfe
                                // if that query failed.
                                p.WValue = m;
                            }
                            else if (lightmodeAnswer.AnswerData[0] == 0xff)
                            {
                                // A mode byte of 0xff resets the colour fields to the same
                                // defaults used at the start of the RGB branch: no TcValue, colour
                                // 0 and W value 0xfe.
                                p.TcValue = null;
                                p.RgbValue = 0;
                                p.WValue = 0xfe;
                            }
                        }
                        else
                        {
                            // This else pairs with the mode-query check, so a device that answered
                            // the level query but not the mode query is still reported as missing.
                            missingParaList.Add(p);
                        }
                    }
                    else
                    {
                        if (sceneNum >= 0)
                        {
                            daliDevice.SceneItems[sceneNum].IsActive = false;
                        }
                        // An unset level is stored as 101u, whether the device answered 101 or
                        // 0xff.
                        p.Value = 101u;
                    }
                }
                else
                {
                    // No normal answer to the level query lists the parameter as missing and
                    // leaves p untouched.
                    missingParaList.Add(p);
                }
            }
            //tc模式读取
            else if ((daliDevice.feature & DEV_CG_CRLIGHT_INFO.TC_CAPABLE) != 0 &&
                     p.Name == "LNG_PARAM_PHYSICAL_WHITE_COLOR")
            {
                // This branch runs only when the device has the TC_CAPABLE feature bit set.
                // Selector 0x80 returns the high byte, and the DTR0 query then returns the low
                // byte. It uses the daliAnswer field, not _daliAnswer.
                daliAnswer = daliClient?.WriteToCGColorLight(daliDevice.belongto_ch,
                    (CGAddr)(byte)daliDevice.short_address, cg_cr_cmd.QueryColorValue,
                    0x80);
                if (daliAnswer != null && daliAnswer.AnswerType == DaliAnswerType.Answer_Received_Normal)
                {
                    // The high byte has to be saved before the next call, because daliAnswer is
                    // overwritten by the DTR0 query.
                    byte cmdGroup = daliAnswer.AnswerData[0];
                    daliAnswer = daliClient?.WriteToCGStandard(daliDevice.belongto_ch,
                        (CGAddr)(byte)daliDevice.short_address, CGStdCmd.QueryContentDtr0);
                    if (daliAnswer != null && daliAnswer.AnswerType == DaliAnswerType.Answer_Received_Normal)
                    {
                        byte lowerByteCmd = daliAnswer.AnswerData[0];
                        // Same combination as above: 0x01 and 0x2C give 300, and 1000000 / 300
                        // stores 3333.
                        int value = (ushort)((cmdGroup << 8) | lowerByteCmd);
                        // Unlike the scene branch, the result is written into the device's Paras
                        // entry keyed by SectionName + Name, not into p. A zero value skips the
                        // write.
                        if (value != 0) daliDevice.Paras[p.SectionName + p.Name].Value =
                            (uint)(1000000 / value);
                    }
                    else
                    {
                        // A failure on either of the two queries lists the parameter as missing,
                        // and the Paras entry keeps its previous value.
                        missingParaList.Add(p);
                    }
                }
                else
                {
                    missingParaList.Add(p);
                }
            }
            //物理暖光色温读取
            else if ((daliDevice.feature & DEV_CG_CRLIGHT_INFO.TC_CAPABLE) != 0 &&
                     p.Name == "LNG_PARAM_PHYSICAL_WARM_COLOR")
            {
                // Same two-step read as the white-colour branch, but with selector 0x82 for the
                // high byte.
                daliAnswer = daliClient?.WriteToCGColorLight(daliDevice.belongto_ch,
                    (CGAddr)(byte)daliDevice.short_address, cg_cr_cmd.QueryColorValue,
                    0x82);
                if (daliAnswer != null && daliAnswer.AnswerType == DaliAnswerType.Answer_Received_Normal)
                {
                    byte cmdGroup = daliAnswer.AnswerData[0];
                    daliAnswer = daliClient?.WriteToCGStandard(daliDevice.belongto_ch,
                        (CGAddr)(byte)daliDevice.short_address, CGStdCmd.QueryContentDtr0);
                    if (daliAnswer != null && daliAnswer.AnswerType == DaliAnswerType.Answer_Received_Normal)
                    {
                        byte lowerByteCmd = daliAnswer.AnswerData[0];
                        // For example, 0x01 and 0xF4 give 500, and the stored value is 1000000 /
                        // 500 = 2000.
                        int value = (ushort)((cmdGroup << 8) | lowerByteCmd);
                        if (value != 0) daliDevice.Paras[p.SectionName + p.Name].Value =
                            (uint)(1000000 / value);
                    }
                    else
                    {
                        // The DTR0 query got no normal answer, so the high byte already read is
                        // discarded.
                        missingParaList.Add(p);
                    }
                }
                else
                {
                    missingParaList.Add(p);
                }
            }

        }

        /// <summary>
        /// 应急灯参数读取
        /// </summary>
        /// <param name="daliClient"></param>
        /// <param name="daliDevice"></param>
        /// <param name="p"></param>
        /// <exception cref="ArithmeticException"></exception>
        /// <exception cref="ArgumentNullException"></exception>
        private void ReadEmLight(DaliClient daliClient, DaliDevice daliDevice, Parameter p)
        {
            // Each timing parameter maps to one selector of CG_EM_QUERY_TEST_TIMING, passed as the
            // seventh argument: delays use 0 to 3, and the other timings use 4 to 7.
            if (p.Name == "LNG_PARAM_FTDELAY")
            {
                _daliAnswer = _readCommands["CG_EM_QUERY_TEST_TIMING"].Read(daliClient, p,
                    daliDevice, daliDevice.belongto_ch, daliDevice.short_address, true, 0,
                    0, 0, 0);

                // Selectors 0 and 1 are sent in that order; the status check and the stored byte
                // both come from the answer to selector 1.
                _daliAnswer = _readCommands["CG_EM_QUERY_TEST_TIMING"].Read(daliClient, p,
                    daliDevice, daliDevice.belongto_ch, daliDevice.short_address, true, 1,
                    0, 0, 0);

                // Only the first answer byte becomes p.Value; a failed read leaves p.Value as it
                // was.
                if (_daliAnswer.AnswerType == DaliAnswerType.Answer_Received_Normal)
                {
                    p.Value = _daliAnswer.AnswerData[0];
                }
                else
                {
                    missingParaList.Add(p);
                }
            }
            else if (p.Name == "LNG_PARAM_DTDELAY")
            {
                _daliAnswer = _readCommands["CG_EM_QUERY_TEST_TIMING"].Read(daliClient, p,
                    daliDevice, daliDevice.belongto_ch, daliDevice.short_address, true, 2,
                    0, 0, 0);
                // As with the FT delay, the answer to selector 3 is the one checked and stored.
                _daliAnswer = _readCommands["CG_EM_QUERY_TEST_TIMING"].Read(daliClient, p,
                    daliDevice, daliDevice.belongto_ch, daliDevice.short_address, true, 3,
                    0, 0, 0);
                if (_daliAnswer.AnswerType == DaliAnswerType.Answer_Received_Normal)
                {
                    p.Value = _daliAnswer.AnswerData[0];
                }
                else
                {
                    missingParaList.Add(p);
                }
            }
            else if (p.Name == "LNG_PARAM_FTINTERVAL")
            {
                // From here on each parameter needs a single query, and its first answer byte is
                // stored.
                _daliAnswer = _readCommands["CG_EM_QUERY_TEST_TIMING"].Read(daliClient, p,
                    daliDevice, daliDevice.belongto_ch, daliDevice.short_address, true, 4,
                    0, 0, 0);
                if (_daliAnswer.AnswerType == DaliAnswerType.Answer_Received_Normal)
                {
                    p.Value = _daliAnswer.AnswerData[0];
                }
                else
                {
                    missingParaList.Add(p);
                }
            }
            else if (p.Name == "LNG_PARAM_DTINTERVAL")
            {
                _daliAnswer = _readCommands["CG_EM_QUERY_TEST_TIMING"].Read(daliClient, p,
                    daliDevice, daliDevice.belongto_ch, daliDevice.short_address, true, 5,
                    0, 0, 0);
                if (_daliAnswer.AnswerType == DaliAnswerType.Answer_Received_Normal)
                {
                    p.Value = _daliAnswer.AnswerData[0];
                }
                else
                {
                    missingParaList.Add(p);
                }
            }
            else if (p.Name == "LNG_PARAM_TESTTIMEOUT")
            {
                // Selector 6 is read the same way as the interval selectors 4 and 5.
                _daliAnswer = _readCommands["CG_EM_QUERY_TEST_TIMING"].Read(daliClient, p,
                    daliDevice, daliDevice.belongto_ch, daliDevice.short_address, true, 6,
                    0, 0, 0);
                if (_daliAnswer.AnswerType == DaliAnswerType.Answer_Received_Normal)
                {
                    p.Value = _daliAnswer.AnswerData[0];
                }
                else
                {
                    missingParaList.Add(p);
                }
            }
            else if (p.Name == "LNG_PARAM_PROLONGTIME")
            {
                // Selector 7 is the last timing selector used by this method.
                _daliAnswer = _readCommands["CG_EM_QUERY_TEST_TIMING"].Read(daliClient, p,
                    daliDevice, daliDevice.belongto_ch, daliDevice.short_address, true, 7,
                    0, 0, 0);
                if (_daliAnswer.AnswerType == DaliAnswerType.Answer_Received_Normal)
                {
                    p.Value = _daliAnswer.AnswerData[0];
                }
                else
                {
                    missingParaList.Add(p);
                }
            }
            // This runs for every parameter, including names that matched no branch, so p.Value is
            // always copied into the device's Paras entry. The key SectionName + Name must be
            // present in Paras.
            daliDevice.Paras[p.SectionName + p.Name].Value = p.Value;
        }

        /// <summary>
        /// 比较设备记录的device type与通过dali指令读取的实际device type是否一致
        /// </summary>
        /// <param name="daliClient"></param>
        /// <param name="device"></param>
        /// <returns></returns>
        private bool ReadDeviceType(DaliClient daliClient, DaliDevice device)
        {
            // The new DaliAnswer is replaced on the non-CG path before it is read; the CG path
            // never reads it.
            DaliAnswer daliAnswer = new DaliAnswer();
            if (device.IsCgDevice)
            {
                // For recorded types 500 and 501, the comparison uses the type held by the
                // matching entry in DeviceList, looked up by id, rather than the device's own
                // field.
                if (device.device_type == 501 || device.device_type == 500)
                {
                    // CgDeviceTypeConfirm does the bus queries, so the result depends on what the
                    // device answers now.
                    return (DeviceList[device.id].device_type == CgDeviceTypeConfirm(daliClient, device));
                }
                else
                    return (device.device_type == CgDeviceTypeConfirm(daliClient, device));
            }
            else
            {
                // Non-CG devices are asked for their type with the WriteToMiriVan query, passing
                // true as the last argument.
                daliAnswer = daliClient?.WriteToMiriVan(device.belongto_ch, (CGAddr)(byte)device.short_address,
                        MiriVan.BRANELIX_Query_Device_Type, true);
                if (daliAnswer != null &&
                    daliAnswer.AnswerType == DaliAnswerType.Answer_Received_Normal)
                {
                    // Answers below 100 are shifted by 100 before the comparison; an answer of 6
                    // is compared as type 106.
                    if (daliAnswer.AnswerData[0] < 100)
                    {
                        if (device.device_type == 501 || device.device_type == 500)
                        {
                            return (DeviceList[device.id].device_type == (100 + daliAnswer.AnswerData[0]));
                        }
                        return (device.device_type == (100 + daliAnswer.AnswerData[0]));
                    }
                }
                // A missing or abnormal answer, or an answer of 100 or more, gives false.
                return false;
            }
        }

        /// <summary>
        /// CG device type判断
        /// </summary>
        /// <param name="daliClient"></param>
        /// <param name="device"></param>
        /// <returns></returns>
        private int CgDeviceTypeConfirm(DaliClient daliClient, DaliDevice device)
        {
            // The new DaliAnswer is replaced by the query result straight away.
            DaliAnswer daliAnswer = new DaliAnswer();
            // The first answer byte decides the path: 0xfe leads to the part-number and MiriVan
            // checks, any byte other than 0xff is returned as is, and 0xff starts the
            // next-device-type loop.
            daliAnswer = daliClient?.WriteToCGStandard(device.belongto_ch, (CGAddr)(byte)device.short_address,
                    CGStdCmd.QueryDeviceType);
            if (daliAnswer != null &&
                daliAnswer.AnswerType == DaliAnswerType.Answer_Received_Normal)
            {
                //如果得到FE答案，并且零售编码满足条件，则判断为彩灯
                if (daliAnswer.AnswerData[0] == 0xfe)
                {
                    // The && short-circuits, so the article number is only read from the bus when
                    // part_number is one of the two listed values. It must also equal the value
                    // read back before 25 is returned.
                    if ((device.part_number == 93853 || device.part_number == 93841) && device.part_number == DaliInfoReadArticleNum(daliClient, device))
                    {
                        return 25;
                    }
                    else
                    {
                        // 0xfe is returned unless the MiriVan query below gives a normal answer
                        // below 100.
                        int deviceType = 0xfe;
                        // Here the last argument is false, unlike the call in ReadDeviceType.
                        daliAnswer = daliClient?.WriteToMiriVan(device.belongto_ch, (CGAddr)(byte)device.short_address,
                        MiriVan.BRANELIX_Query_Device_Type, false);
                        if (daliAnswer != null &&
                        daliAnswer.AnswerType == DaliAnswerType.Answer_Received_Normal)
                        {
                            if (daliAnswer.AnswerData[0] < 100)
                            {
                                // The raw byte is returned without the +100 offset that
                                // ReadDeviceType adds on its non-CG path.
                                deviceType = daliAnswer.AnswerData[0];
                            }
                        }
                        return deviceType;
                    }
                }
                //如果得到的不是FF，说明该设备是单合一灯
                else if (daliAnswer.AnswerData[0] != 0xff)
                    return daliAnswer.AnswerData[0];
                else
                {
                    // Collects at most three type bytes from the next-device-type queries; only
                    // the first two are used.
                    List<byte> twoType = new List<byte>();
                    int count = 0;
                    // The first check sees the 0xff answer from the initial query. The loop then
                    // stops when a query answers 0xfe, or after three queries.
                    while (daliAnswer.AnswerData[0] != 0xfe && count < 3)
                    {
                        daliAnswer = daliClient?.WriteToCGStandard(device.belongto_ch, (CGAddr)(byte)device.short_address,
                            CGStdCmd.QueryNextDeviceType);
                        if (daliAnswer != null &&
                            daliAnswer.AnswerType == DaliAnswerType.Answer_Received_Normal)
                        {
                            // The terminating 0xfe is not collected, so twoType only holds real
                            // type bytes.
                            if (daliAnswer.AnswerData[0] != 0xfe)
                                twoType.Add(daliAnswer.AnswerData[0]);
                        }
                        else
                        {
                            // Any failed or missing answer inside the loop stops it at once and
                            // returns 8.
                            return 8;//2合一获取设备类型出错
                        }
                        // The counter caps the exchange at three queries even if the device never
                        // answers 0xfe.
                        ++count;
                    }
                    // Padding with 0xff guarantees two elements, so twoType[0] and twoType[1]
                    // below are always valid. For example, one collected type gives {type, 0xff},
                    // and none gives {0xff, 0xff}.
                    if (twoType.Count < 1)
                    {
                        twoType.Add(0xff);
                    }
                    if (twoType.Count < 2)
                    {
                        twoType.Add(0xff);
                    }
                    // ConfirmDeviceType receives the two bytes in the order they were read.
                    return ConfirmDeviceType(twoType[0], twoType[1]);
                }
            }
            else
            {
                // No normal answer to the first query gives 255.
                return 255;//设备类型读取不到，随便赋个值
            }
        }

        /// <summary>
        /// 获取目标设备的24位随机地址并且验证是否==设备记录的随机地址
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        private async Task<bool> ReadSerialNum(DaliDevice device)
        {
            // Short addresses above 64 return false without sending anything on the bus.
            if (device.short_address > 64)
                return false;
            // This control command goes to the device's channel before any query is sent.
            AcceptanceTest.Comm.ConnectedComm?.WriteToControl(device.belongto_ch, ControlCmd.ExtendDalIQueryTime);
            DaliAnswer daliRespRamL = new DaliAnswer();
            DaliAnswer daliRespRamM = new DaliAnswer();
            DaliAnswer daliRespRamH = new DaliAnswer();
            // The DTR writes and the random-address queries run on a thread-pool thread while the
            // caller awaits the result.
            bool isSameSerialNum = await Task.Run(() =>
            {
                if (device.IsCgDevice)
                {
                    // DTR1 is written first, then DTR0 is set to 0x0b, for both CG and CD devices.
                    AcceptanceTest.Comm.ConnectedComm?.WriteToCGStandard(device.belongto_ch, (CGAddr)(byte)device.short_address,
                        CGStdCmd.SetDtr1);//设置DTR
                    AcceptanceTest.Comm.ConnectedComm?.WriteToCGStandard(device.belongto_ch, (CGAddr)(byte)device.short_address,
                        CGStdCmd.SetDtr0, 0x0b);//设置DTR
                }
                else
                {
                    AcceptanceTest.Comm.ConnectedComm?.WriteToCDDevice(device.belongto_ch,
                        (CDAddr)(byte)device.short_address,
                        CDDevCmd.SetDtr1);
                    AcceptanceTest.Comm.ConnectedComm?.WriteToCDDevice(device.belongto_ch,
                        (CDAddr)(byte)device.short_address,
                        CDDevCmd.SetDtr0, 0x0b);
                }


                if (device.IsCgDevice)
                {
                    // The high byte is queried first; the middle and low bytes are only queried if
                    // the high byte got a normal answer.
                    daliRespRamH = AcceptanceTest.Comm.ConnectedComm?.WriteToCGStandard(device.belongto_ch,
                        (CGAddr)(byte)device.short_address,
                        CGStdCmd.QueryRandomAddrH);
                    // If the high-byte query fails, the || check below tests the high byte first
                    // and returns false, so the unqueried M and L answers are never compared.
                    if (daliRespRamH.AnswerType == DaliAnswerType.Answer_Received_Normal)
                    {
                        daliRespRamM = AcceptanceTest.Comm.ConnectedComm?.WriteToCGStandard(device.belongto_ch,
                            (CGAddr)(byte)device.short_address,
                            CGStdCmd.QueryRandomAddrM);
                        daliRespRamL = AcceptanceTest.Comm.ConnectedComm?.WriteToCGStandard(device.belongto_ch,
                            (CGAddr)(byte)device.short_address,
                            CGStdCmd.QueryRandomAddrL);

                    }
                }
                else
                {
                    // The CD path sends the same three queries as the CG path, through
                    // WriteToCDDevice with CD addressing.
                    daliRespRamH = AcceptanceTest.Comm.ConnectedComm?.WriteToCDDevice(device.belongto_ch,
                        (CDAddr)(byte)device.short_address,
                        CDDevCmd.QueryRandomAddrH);
                    if (daliRespRamH.AnswerType == DaliAnswerType.Answer_Received_Normal)
                    {
                        daliRespRamM = AcceptanceTest.Comm.ConnectedComm?.WriteToCDDevice(device.belongto_ch,
                            (CDAddr)(byte)device.short_address,
                            CDDevCmd.QueryRandomAddrM);
                        daliRespRamL = AcceptanceTest.Comm.ConnectedComm?.WriteToCDDevice(device.belongto_ch,
                            (CDAddr)(byte)device.short_address,
                            CDDevCmd.QueryRandomAddrL);

                    }
                }

                //如果读到的随机地址与设备记录的随机地址一致则返回true
                if (daliRespRamH.AnswerType != DaliAnswerType.Answer_Received_Normal ||
                    daliRespRamM.AnswerType != DaliAnswerType.Answer_Received_Normal ||
                    daliRespRamL.AnswerType != DaliAnswerType.Answer_Received_Normal)
                        return false;
                // All three bytes have to match the recorded random address.
                if (device.randomH == daliRespRamH.AnswerData[0] && device.randomM == daliRespRamM.AnswerData[0] && device.randomL == daliRespRamL.AnswerData[0])
                    return true;
                else
                    return false;
            });
            // True only when all three queries got a normal answer and the bytes equal randomH,
            // randomM and randomL.
            return isSameSerialNum;
        }

        /// <summary>
        /// 读取cd或cg版本信息
        /// </summary>
        /// <param name="device"></param>
        public void ReadVersionNum(DaliDevice device)
        {
            // This byte is stored in DevMajorVersion, and cdMinorVersion is stored in
            // DevMinorVersion. Both stay 0 if their read fails.
            byte minorVersion = 0x00;//主版本
            byte cdMinorVersion = 0x00;//次版本
            DaliAnswer daliAnswer = new DaliAnswer();
            if (device.IsCgDevice)
            {
                // DTR1 is written first, then DTR0 is set to 0x09, to choose the memory location
                // the reads start from.
                AcceptanceTest.Comm.ConnectedComm.WriteToCGStandard(device.belongto_ch,
                    (CGAddr)(byte)device.short_address,
                    CGStdCmd.SetDtr1);//设置DTR
                AcceptanceTest.Comm.ConnectedComm.WriteToCGStandard(device.belongto_ch,
                    (CGAddr)(byte)device.short_address,
                    CGStdCmd.SetDtr0, 0x09);//设置DTR

                // In DALI, each memory read advances DTR0, so the two reads return consecutive
                // locations, starting at 0x09 and then 0x0a.
                daliAnswer = AcceptanceTest.Comm.ConnectedComm.WriteToCGStandard(device.belongto_ch,
                    (CGAddr)(byte)device.short_address,
                    CGStdCmd.ReadMemoryLocation);//读主版本
                if (daliAnswer != null && daliAnswer.AnswerType == DaliAnswerType.Answer_Received_Normal)
                {
                    minorVersion = daliAnswer.AnswerData[0];
                }

                // This second read returns the byte after the first one, which is stored as the
                // minor version.
                daliAnswer = AcceptanceTest.Comm.ConnectedComm.WriteToCGStandard(device.belongto_ch,
                    (CGAddr)(byte)device.short_address,
                    CGStdCmd.ReadMemoryLocation);//读次版本
                if (daliAnswer != null && daliAnswer.AnswerType == DaliAnswerType.Answer_Received_Normal)
                {
                    cdMinorVersion = daliAnswer.AnswerData[0];
                }
            }
            else
            {
                // CD devices get the same sequence through WriteToCDDevice with CD addressing.
                AcceptanceTest.Comm.ConnectedComm.WriteToCDDevice(device.belongto_ch,
                    (CDAddr)(byte)device.short_address,
                    CDDevCmd.SetDtr1);//设置DTR
                AcceptanceTest.Comm.ConnectedComm.WriteToCDDevice(device.belongto_ch,
                    (CDAddr)(byte)device.short_address,
                    CDDevCmd.SetDtr0, 0x09);//设置DTR

                daliAnswer = AcceptanceTest.Comm.ConnectedComm.WriteToCDDevice(device.belongto_ch,
                    (CDAddr)(byte)device.short_address,
                    CDDevCmd.ReadMemoryLocation);//读主版本
                if (daliAnswer != null && daliAnswer.AnswerType == DaliAnswerType.Answer_Received_Normal)
                {
                    minorVersion = daliAnswer.AnswerData[0];
                }

                daliAnswer = AcceptanceTest.Comm.ConnectedComm.WriteToCDDevice(device.belongto_ch,
                    (CDAddr)(byte)device.short_address,
                    CDDevCmd.ReadMemoryLocation);//读次版本
                if (daliAnswer != null && daliAnswer.AnswerType == DaliAnswerType.Answer_Received_Normal)
                {
                    cdMinorVersion = daliAnswer.AnswerData[0];
                }

            }
            // Both fields are written even when the reads failed, so a device with no answers gets
            // 0 for both versions.
            device.DevMajorVersion = minorVersion;
            device.DevMinorVersion = cdMinorVersion;
        }

        /// <summary>
        /// 获取设备零售编码,此处的零售编码和Excle表上的零售编码有区别，除十还有加大小
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        public int DaliInfoReadArticleNum(DaliClient daliClient,DaliDevice device)
        {
            // Reads three bytes from memory starting at location 0x06, most significant byte
            // first, and combines them into one number.
            DaliAnswer daliAnswer = new DaliAnswer();
            byte[] numByteArr = new byte[3];
            int num = 0;
            if (device.IsCgDevice)
            {
                // DTR1 is written first, then DTR0 is set to 0x06, which sets the starting
                // location for the reads below.
                daliClient.WriteToCGStandard(device.belongto_ch,
                    (CGAddr)(byte)device.short_address,
                    CGStdCmd.SetDtr1);//setdtr1
                daliClient.WriteToCGStandard(device.belongto_ch,
                    (CGAddr)(byte)device.short_address,
                    CGStdCmd.SetDtr0, 0x06);//seetdtr 0x06
            }
            else
            {
                daliClient.WriteToCDDevice(device.belongto_ch,
                    (CDAddr)(byte)device.short_address,
                    CDDevCmd.SetDtr1);//setdtr1
                daliClient.WriteToCDDevice(device.belongto_ch,
                    (CDAddr)(byte)device.short_address,
                    CDDevCmd.SetDtr0, 0x06);//seetdtr 0x06
            }

            // Each read advances DTR0, so the three reads return consecutive bytes. A failed read
            // stops the loop, and the bytes that were not read stay 0.
            for (int i = 0; i < 3; ++i)
            {
                if (device.IsCgDevice)
                {
                    daliAnswer = daliClient.WriteToCGStandard(device.belongto_ch,
                        (CGAddr)(byte)device.short_address,
                        CGStdCmd.ReadMemoryLocation);
                    if (daliAnswer != null && daliAnswer.AnswerType == DaliAnswerType.Answer_Received_Normal)
                    {
                        // numByteArr[0] is the most significant byte, as the shifts below show.
                        numByteArr[i] = daliAnswer.AnswerData[0];
                    }
                    else
                    {
                        break;
                    }
                }
                else
                {
                    daliAnswer = daliClient.WriteToCDDevice(device.belongto_ch,
                        (CDAddr)(byte)device.short_address,
                        CDDevCmd.ReadMemoryLocation);
                    if (daliAnswer != null && daliAnswer.AnswerType == DaliAnswerType.Answer_Received_Normal)
                    {
                        numByteArr[i] = daliAnswer.AnswerData[0];
                    }
                    else
                    {
                        break;
                    }
                }
            }
            // For example, bytes 0x01, 0x6E and 0x36 give 65536 + 28160 + 54 = 93750. A failure on
            // the first read gives 0.
            num = numByteArr[2] | (numByteArr[1] << 8) | (numByteArr[0] << 16);
            if (num > 99999)
            {
                // Values above 99999 are offset and divided with integer division; for example,
                // 5746728 becomes (5746728 - 5745728) / 10 = 100. Values between 100000 and
                // 5745727 give a negative result.
                num = (num - 5745728) / 10;
            }
            // CgDeviceTypeConfirm compares this number with the device's part_number, so the
            // adjustment above decides whether that match succeeds.
            return num;
        }

    }
}
