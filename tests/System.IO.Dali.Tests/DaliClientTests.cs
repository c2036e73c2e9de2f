// Tests of the DALI library's jobs L1-L6 and its error paths, through DaliClient and the gateway stand-in.
using System.IO.DaliClient;
using System.Threading.Tasks;
using Xunit;

namespace DaliLibraryTests
{
    public class DaliClientTests
    {
        private const byte Bus = 2;
        private readonly Rig _rig = new Rig();

        /// <summary>
        /// Passes only for a normal answer whose data equals the given bytes exactly, in count and
        /// order. Because the bytes are params, a test can pass a single expected byte.
        /// </summary>
        private static void AssertAnswer(DaliAnswer answer, params byte[] data)
        {
            Assert.Equal(DaliAnswerType.Answer_Received_Normal, answer.AnswerType);
            Assert.Equal(data, answer.AnswerData);
        }

        #region L1 standard control gear (102)

        [Fact]
        public void MaxLevelStoredThroughDtrIsReadBack()
        {
            // Gear at short address 5 with device type 6; the vendor query test below reads that 6
            // back as the device type.
            _rig.Gateway.AddGear(Bus, 5, 6);

            // The value 200 goes by way of the DTR before the store command takes it, so reading
            // 200 back checks both steps.
            _rig.Client.WriteToCGStandard(Bus, CGAddr.ShortA5, CGStdCmd.StoreTheDtrAsMaxLevel, 200);

            AssertAnswer(_rig.Client.WriteToCGStandard(Bus, CGAddr.ShortA5, CGStdCmd.QueryMaxLevel), 200);
        }

        [Fact]
        public void GroupCommandReachesOnlyMembersAndBroadcastReachesAll()
        {
            for (byte shortAddress = 1; shortAddress <= 3; shortAddress++)
                _rig.Gateway.AddGear(Bus, shortAddress, 6);
            // Gear 1 and 2 join group 3 and gear 3 stays out, so the group command must reach
            // exactly two of the three.
            _rig.Client.WriteToCGStandard(Bus, CGAddr.ShortA1, CGStdCmd.AddToGroup3);
            _rig.Client.WriteToCGStandard(Bus, CGAddr.ShortA2, CGStdCmd.AddToGroup3);

            _rig.Client.WriteToCGStandard(Bus, CGAddr.Group3, CGStdCmd.ArcPower, 100);

            AssertAnswer(_rig.Client.WriteToCGStandard(Bus, CGAddr.ShortA1, CGStdCmd.QueryActualLevel), 100);
            AssertAnswer(_rig.Client.WriteToCGStandard(Bus, CGAddr.ShortA2, CGStdCmd.QueryActualLevel), 100);
            // Gear 3 was never driven by the group command and is expected to answer level 0.
            AssertAnswer(_rig.Client.WriteToCGStandard(Bus, CGAddr.ShortA3, CGStdCmd.QueryActualLevel), 0);
            _rig.Client.WriteToCGStandard(Bus, CGAddr.Broadcast, CGStdCmd.RecallMaxLevel);
            // After recall-max all three gear hold 254 and answer alike, so the broadcast query
            // gets one normal answer. Compare GroupQueryWithDifferentAnswersIsInvalidFrame, where
            // differing answers give an invalid frame.
            AssertAnswer(_rig.Client.WriteToCGStandard(Bus, CGAddr.Broadcast, CGStdCmd.QueryActualLevel), 254);
        }

        #endregion

        #region L2 device types

        [Fact]
        public void ColourTemperatureSetAndActivatedIsQueried()
        {
            _rig.Gateway.AddGear(Bus, 7, 8);

            // 0x0172 is sent as one 16-bit value, and the two asserts below split it: the high
            // byte 0x01 comes back as the answer and the low byte 0x72 stays in DTR0.
            _rig.Client.WriteToCGColorLight(Bus, CGAddr.ShortA7, cg_cr_cmd.Set_Temp_TC, 0x0172);
            _rig.Client.WriteToCGColorLight(Bus, CGAddr.ShortA7, cg_cr_cmd.Activate);

            AssertAnswer(_rig.Client.WriteToCGColorLight(Bus, CGAddr.ShortA7, cg_cr_cmd.QueryColorValue, (uint)cg_cr_colorvalue.ACTUAL_TC), 0x01);
            AssertAnswer(_rig.Client.WriteToCGStandard(Bus, CGAddr.ShortA7, CGStdCmd.QueryContentDtr0), 0x72);
        }

        [Fact]
        public void DeviceTypeValuesStoredThroughDtrAreQueriedBack()
        {
            // Each gear's device type (1, 5, 6, 7) matches the command family later sent to it:
            // emergency, converter, LED module and switch.
            _rig.Gateway.AddGear(Bus, 1, 1);
            _rig.Gateway.AddGear(Bus, 5, 5);
            _rig.Gateway.AddGear(Bus, 6, 6);
            _rig.Gateway.AddGear(Bus, 7, 7);

            _rig.Client.WriteToCGEmLight(Bus, CGAddr.ShortA1, cg_em_cmd.Store_DTR_As_Emergency_Level, 150);
            _rig.Client.WriteToCGConvertor(Bus, CGAddr.ShortA5, cg_dc_cmd.Select_DimCurve, 1);
            _rig.Client.WriteToCGLedModule(Bus, CGAddr.ShortA6, cg_lm_cmd.Select_Dim_Curve, 1);
            _rig.Client.WriteToCGSwitch(Bus, CGAddr.ShortA7, cg_sw_cmd.Store_DTR_As_UpOn_Threshold, 90);

            AssertAnswer(_rig.Client.WriteToCGEmLight(Bus, CGAddr.ShortA1, cg_em_cmd.QueryEmergency_Level), 150);
            AssertAnswer(_rig.Client.WriteToCGConvertor(Bus, CGAddr.ShortA5, cg_dc_cmd.QueryDimCurve), 1);
            AssertAnswer(_rig.Client.WriteToCGLedModule(Bus, CGAddr.ShortA6, cg_lm_cmd.QueryDimCurve), 1);
            AssertAnswer(_rig.Client.WriteToCGSwitch(Bus, CGAddr.ShortA7, cg_sw_cmd.QueryUpOn_Threshold), 90);
        }

        #endregion

        #region L3 control devices (103)

        [Fact]
        public void DeviceGroupsAddedThroughDtr1AndDtr2AreQueried()
        {
            _rig.Gateway.AddDevice(Bus, 3);

            // 0x0105 carries two masks. The low byte 0x05 (bits 0 and 2) is read back by
            // QueryGroup_0_7 and the high byte 0x01 by QueryGroup_8_15.
            _rig.Client.WriteToCDDevice(Bus, (CDAddr)3, CDDevCmd.AddToGroup0_15, 0x0105);

            AssertAnswer(_rig.Client.WriteToCDDevice(Bus, (CDAddr)3, CDDevCmd.QueryGroup_0_7), 0x05);
            AssertAnswer(_rig.Client.WriteToCDDevice(Bus, (CDAddr)3, CDDevCmd.QueryGroup_8_15), 0x01);
        }

        [Fact]
        public void InstanceEventPriorityIsStoredOnTheAddressedInstance()
        {
            // The tests treat the argument of AddInstance as an instance type and number the
            // instances 0, 1, … in the order they are added.
            var device = _rig.Gateway.AddDevice(Bus, 3);
            device.AddInstance(1);
            device.AddInstance(3);

            // The parameter packs priority in the high byte and instance number in the low byte:
            // (3 << 8) | 1 = 0x0301 sets priority 3 on instance 1.
            _rig.Client.WriteToCDInsStandard(Bus, (CDAddr)3, CDInsCmd.Set_Event_Priority, (3 << 8) | 1);

            AssertAnswer(_rig.Client.WriteToCDInsStandard(Bus, (CDAddr)3, CDInsCmd.QueryEvent_Priority, 1), 3);
            // Instance 0 was not addressed and is expected to keep 4, so the write must not spill
            // onto other instances.
            AssertAnswer(_rig.Client.WriteToCDInsStandard(Bus, (CDAddr)3, CDInsCmd.QueryEvent_Priority, 0), 4);
        }

        [Fact]
        public void InstanceTypeTimersAreStoredAndQueried()
        {
            var device = _rig.Gateway.AddDevice(Bus, 4);
            for (byte type = 1; type <= 5; type++)
                device.AddInstance(type);
            var addr = (CDAddr)4;

            // Each call uses the same packing, timer high and instance low, with the command
            // family of the instance at that index. Push button is on 0, switch on 1, motion
            // sensor on 2, light sensor on 3 and the ComSensor family on 4.
            _rig.Client.WriteToCDInsPushButton(Bus, addr, CDPbInsCmd.Set_Short_Timer, (21 << 8) | 0);
            _rig.Client.WriteToCDInsSwitch(Bus, addr, CDSwInsCmd.Set_Report_Timer, (22 << 8) | 1);
            _rig.Client.WriteToCDInsMotionSensor(Bus, addr, CDMsInsCmd.Set_Hold_Timer, (23 << 8) | 2);
            _rig.Client.WriteToCDInsLightSensor(Bus, addr, CDLsInsCmd.Set_Report_Timer, (24 << 8) | 3);
            _rig.Client.WriteToCDInsComSensor(Bus, addr, CDComInsCmd.Set_Report_Timer, (25 << 8) | 4);

            AssertAnswer(_rig.Client.WriteToCDInsPushButton(Bus, addr, CDPbInsCmd.QueryShort_Timer, 0), 21);
            AssertAnswer(_rig.Client.WriteToCDInsSwitch(Bus, addr, CDSwInsCmd.QueryReport_Timer, 1), 22);
            AssertAnswer(_rig.Client.WriteToCDInsMotionSensor(Bus, addr, CDMsInsCmd.QueryHold_Timer, 2), 23);
            AssertAnswer(_rig.Client.WriteToCDInsLightSensor(Bus, addr, CDLsInsCmd.QueryReport_Timer, 3), 24);
            AssertAnswer(_rig.Client.WriteToCDInsComSensor(Bus, addr, CDComInsCmd.Query_Report_Timer, 4), 25);
        }

        #endregion

        #region L4 gateway control

        [Fact]
        public void QueryVersionIsAnswered()
        {
            AssertAnswer(_rig.Client.WriteToControl(Bus, ControlCmd.Query_Version), _rig.Gateway.FirmwareVersion);
        }

        [Fact]
        public void EepromByteWrittenInByteFormIsReadBack()
        {
            // The first two bytes name the EEPROM location and the third, 0xAB, is the value. The
            // read sends only the same two location bytes and expects 0xAB back.
            _rig.Client.WriteToControlBytes(Bus, ControlCmd.SetEEpromValue, new byte[] { 0x10, 0x00, 0xAB });

            AssertAnswer(_rig.Client.WriteToControlBytes(Bus, ControlCmd.ReadEEpromValue, new byte[] { 0x10, 0x00 }), 0xAB);
        }

        #endregion

        #region L5 vendor commands and values

        [Fact]
        public void VendorQueryDeviceTypeIsAnsweredInBothAddressForms()
        {
            _rig.Gateway.AddGear(Bus, 5, 6);

            AssertAnswer(_rig.Client.WriteToMiriVan(Bus, CGAddr.ShortA5, MiriVan.BRANELIX_Query_Device_Type), 6);
            // The extra false argument selects the other address form, and both forms must answer
            // device type 6.
            AssertAnswer(_rig.Client.WriteToMiriVan(Bus, CGAddr.ShortA5, MiriVan.BRANELIX_Query_Device_Type, false), 6);
        }

        [Fact]
        public void VendorValueReachesTheAddressedGear()
        {
            var gear = _rig.Gateway.AddGear(Bus, 5, 6);

            // Value type 3 with data 1, 2, 3 must land in the gear's VendorValues under key 3,
            // unchanged and in order.
            _rig.Client.WriteToBEGValue(Bus, CGAddr.ShortA5, (BEGValueType)3, 1, 2, 3);

            Assert.Equal(new byte[] { 1, 2, 3 }, gear.VendorValues[3]);
        }

        #endregion

        #region L6 binding download

        [Fact]
        public void BindingDownloadFillsAndEraseEmptiesTheTable()
        {
            // The table is fetched once, before any download. The final Assert.Empty checks this
            // same reference, so erasing must empty it in place.
            var table = _rig.Gateway.GetBus(Bus).Bindings;

            // As the asserts read them, the arguments are table index 2, short address 5, device
            // type 6, groups 0x0102, minimum 10 and maximum 90.
            _rig.Client.DownloadOneLampBindingInfo(Bus, 2, 5, 6, 0x0102, 10, 90);
            // The sensor entry goes to index 3 with short address 7, device type 101, groups
            // 0x0004 and resolution 8.
            _rig.Client.DownloadOneSensorBindingInfo(Bus, 3, 7, 101, 0x0004, 8);

            Assert.Equal(new object[] { (byte)5, (byte)6, (byte)10, (byte)90, (ushort)0x0102 },
                new object[] { table[2].ShortAddress, table[2].DeviceType, table[2].MinLevel, table[2].MaxLevel, table[2].Groups });
            Assert.Equal(new object[] { (byte)7, (byte)101, (ushort)0x0004, (byte)8 },
                new object[] { table[3].ShortAddress, table[3].DeviceType, table[3].Groups, table[3].Resolution });
            _rig.Client.EraseBindingDevices(Bus);
            Assert.Empty(table);
        }

        #endregion

        #region Error paths

        [Fact]
        public void QueryNoGearAnswersIsNotReceived()
        {
            // No gear sits at short address 9, so nothing answers. The result is
            // Answer_Not_Received with empty data, not an exception.
            var answer = _rig.Client.WriteToCGStandard(Bus, CGAddr.ShortA9, CGStdCmd.QueryActualLevel);

            Assert.Equal(DaliAnswerType.Answer_Not_Received, answer.AnswerType);
            Assert.Empty(answer.AnswerData);
        }

        [Fact]
        public void GroupQueryWithDifferentAnswersIsInvalidFrame()
        {
            _rig.Gateway.AddGear(Bus, 1, 6).Groups = 1;
            _rig.Gateway.AddGear(Bus, 2, 6).Groups = 1;
            // Only gear 1 goes to 50 and gear 2 stays at 0, so the group query gets two different
            // answers.
            _rig.Client.WriteToCGStandard(Bus, CGAddr.ShortA1, CGStdCmd.ArcPower, 50);

            var answer = _rig.Client.WriteToCGStandard(Bus, CGAddr.Group0, CGStdCmd.QueryActualLevel);

            Assert.Equal(DaliAnswerType.Answer_Invalid_Frame, answer.AnswerType);
        }

        [Fact]
        public async Task FramesOfWrongLengthOrBusAreIgnored()
        {
            // The wait starts before any frame is raised, so it is already listening when they
            // arrive. It expects an answer on this bus to command bytes 0x0B, 0xA0, with a limit
            // of 1000.
            var wait = _rig.Client.ExpectedAnswerForCgCmdInTimeAsync(Bus, 0x0B, 0xA0, 1000);

            // The first frame has nine bytes and the second a different leading byte. Only the
            // third, of ten bytes, may complete the wait, so its byte 0x42 is the answer that must
            // come back.
            _rig.Transport.Raise(new byte[] { 0x21, 0x75, 0x02, 0x11, 0x0B, 0xA0, 0x00, 0x00, 0x00 });
            _rig.Transport.Raise(new byte[] { 0x31, 0x75, 0x02, 0x22, 0x0B, 0xA0, 0x00, 0x00, 0x00, 0x00 });
            _rig.Transport.Raise(new byte[] { 0x21, 0x75, 0x02, 0x42, 0x0B, 0xA0, 0x00, 0x00, 0x00, 0x00 });

            AssertAnswer(await wait, 0x42);
        }

        [Fact]
        public void QueryOnDisconnectedClientThrowsUnlink()
        {
            _rig.Gateway.AddGear(Bus, 5, 6);
            // The gear exists, so the exception can come only from the disconnect and not from a
            // missing answer.
            _rig.Client.DisConnect();

            Assert.Throws<DaliClientUnlinkException>(() =>
                _rig.Client.WriteToCGStandard(Bus, CGAddr.ShortA5, CGStdCmd.QueryActualLevel));
        }

        #endregion
    }
}
