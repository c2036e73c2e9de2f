/*
 * Puts one DALI transport behind a single class. Each write method builds a fresh command helper
 * around the shared Transport and passes its arguments through, so no per-command state survives
 * between calls. Connection state lives in the transport, while IsDisposed only guards against
 * disconnecting twice. The Expect region builds a DaliCmdData from the caller's bytes and a
 * command type, then awaits a watcher object on the same transport. Each blocking Expect variant
 * runs its async twin to completion through AsyncContext.Run.
 */
using System.IO.ClientInterface;
using System.Threading.Tasks;
using Nito.AsyncEx;

namespace System.IO.DaliClient
{
    /// <summary>
    /// Nothing in this class serialises calls, so concurrent callers each get their own helper
    /// object but all share one Transport.
    /// </summary>
    public class DaliClient
    {
        /// <summary>
        /// Set once in the constructor and handed to every helper the methods create; readonly
        /// keeps the reference fixed, while the transport's connection state still changes through
        /// Connect and Dispose.
        /// </summary>
        public readonly IDaliTransport Transport;

        /// <summary>
        /// Public and writable. Dispose sets it after the transport disconnects, and nothing here
        /// clears it, so once it is true, later Dispose or DisConnect calls return early even if
        /// Connect has run again since.
        /// </summary>
        public bool IsDisposed = false;

        public int FastDaliTimeout = 2000;

        public DaliClient(IDaliTransport transport)
        {
            // A null transport is rejected here with ArgumentException, not ArgumentNullException,
            // so every later member can dereference Transport without its own check.
            Transport = transport ?? throw new ArgumentException();
        }

        public override string ToString()
        {
            // Delegates to the transport, so two clients built over the same transport print the
            // same text.
            return Transport.ToString();
        }

        public bool Connect()
        {
            // Passes the transport's result through as is; neither outcome changes IsDisposed.
            if (Transport.Connect())
                return true;

            return false;
        }

        public void DisConnect()
        {
            // Only an alias for Dispose, so it inherits the once-only guard.
            Dispose();
        }

        public void Dispose()
        {
            // Repeat calls return here without touching the transport.
            if (IsDisposed) return;
            Transport.DisConnect();
            // The flag is set only after DisConnect returns, so if the transport throws,
            // IsDisposed stays false and a later call tries again.
            IsDisposed = true;
        }

        public bool IsConnected()
        {
            // Reads the transport's state on every call; IsDisposed is not consulted, so the two
            // values can disagree.
            return Transport.IsConnected();
        }

        //IEC62386102#cg_std

        /// <summary>
        /// IEC62386102 control gear , standard type.
        /// </summary>
        public DaliAnswer WriteToCGStandard(byte busNo, CGAddr addr, CGStdCmd cmd, uint value = 0)
        {
            // Each call builds a new helper around Transport and drops it once the answer is back;
            // value defaults to 0 when the command carries no data.
            return new DaliCmdCgStd(Transport).WriteToCGStandard(busNo, addr, cmd, value);
        }

        public async Task<DaliAnswer> WriteToCGStandardAsync(byte busNo, CGAddr addr, CGStdCmd cmd, uint value = 0)
        {
            // Awaits rather than returning the helper's task directly, so an exception from the
            // helper surfaces when this method is awaited.
            return await new DaliCmdCgStd(Transport).WriteToCGStandardAsync(busNo, addr, cmd, value);
        }

        /// <summary>
        /// IEC62386102 control gear , emergency lighting type.
        /// </summary>
        public DaliAnswer WriteToCGEmLight(byte busNo, CGAddr addr, cg_em_cmd cmd, uint value = 0)
        {
            // Same pattern as the standard gear write, but the cg_em_cmd enum routes the call to
            // the emergency-lighting helper.
            return new DaliCmdCgEmLight(Transport).WriteToCGEmLight(busNo, addr, cmd, value);
        }

        public async Task<DaliAnswer> WriteToCGEmLightAsync(byte busNo, CGAddr addr, cg_em_cmd cmd, uint value = 0)
        {
            return await new DaliCmdCgEmLight(Transport).WriteToCGEmLightAsync(busNo, addr, cmd, value);
        }

        /// <summary>
        /// IEC62386102 control gear , fluorescent lamp dc/dc convertor type.
        /// </summary>
        public DaliAnswer WriteToCGConvertor(byte busNo, CGAddr addr, cg_dc_cmd cmd, uint value = 0)
        {
            // The converter helper takes cg_dc_cmd; the address type and the default value of 0
            // are the same as for the other gear writes.
            return new DaliCmdCgConvertor(Transport).WriteToCGConvertor(busNo, addr, cmd, value);
        }

        public async Task<DaliAnswer> WriteToCGConvertorAsync(byte busNo, CGAddr addr, cg_dc_cmd cmd, uint value = 0)
        {
            return await new DaliCmdCgConvertor(Transport).WriteToCGConvertorAsync(busNo, addr, cmd, value);
        }   

        /// <summary>
        /// IEC62386102 control gear , LED module type.
        /// </summary>
        public DaliAnswer WriteToCGLedModule(byte busNo, CGAddr addr, cg_lm_cmd cmd, uint value = 0)
        {
            return new DaliCmdCgLedModule(Transport).WriteToCGLedModule(busNo, addr, cmd, value);
        }

        /// <summary>
        /// Declared private, so outside callers can only reach the blocking WriteToCGLedModule for
        /// this gear type.
        /// </summary>
        private async Task<DaliAnswer> WriteToCGLedModuleAsync(byte busNo, CGAddr addr, cg_lm_cmd cmd, uint value = 0)
        {
            return await new DaliCmdCgLedModule(Transport).WriteToCGLedModuleAsync(busNo, addr, cmd, value);
        }

        /// <summary>
        /// IEC62386102 control gear , switch.
        /// </summary>
        public DaliAnswer WriteToCGSwitch(byte busNo, CGAddr addr, cg_sw_cmd cmd, uint value = 0)
        {
            // Switch gear commands come from cg_sw_cmd and go through their own helper; each call
            // still builds a new one.
            return new DaliCmdCgSwitch(Transport).WriteToCGSwitch(busNo, addr, cmd, value);
        }

        public async Task<DaliAnswer> WriteToCGSwitchAsync(byte busNo, CGAddr addr, cg_sw_cmd cmd, uint value = 0)
        {
            return await new DaliCmdCgSwitch(Transport).WriteToCGSwitchAsync(busNo, addr, cmd, value);
        }

        /// <summary>
        /// IEC62386102 control gear , color lamp.
        /// </summary>
        public DaliAnswer WriteToCGColorLight(byte busNo, CGAddr addr, cg_cr_cmd cmd, uint value = 0)
        {
            // Colour gear writes use cg_cr_cmd; like the others, the answer is the helper's
            // DaliAnswer, returned unchanged.
            return new DaliCmdCgColorLight(Transport).WriteToCGColorLight(busNo, addr, cmd, value);
        }

        public async Task<DaliAnswer> WriteToCGColorLightAsync(byte busNo, CGAddr addr, cg_cr_cmd cmd, uint value = 0)
        {
            return await new DaliCmdCgColorLight(Transport).WriteToCGColorLightAsync(busNo, addr, cmd, value);
        }

        //IEC62386103#cg_cd device

        public DaliAnswer WriteToCDDevice(byte busNo, CDAddr addr, CDDevCmd cmd, uint value = 0, byte additionalValue = 0)
        {
            // Control-device writes add an additionalValue byte, defaulting to 0, that is passed
            // alongside value; the instance writes below have no such byte.
            return new DaliCmdCdDev(Transport).WriteToCDDevice(busNo, addr, cmd, value, additionalValue);
        }

        public async Task<DaliAnswer> WriteToCDDeviceAsync(byte busNo, CDAddr addr, CDDevCmd cmd, uint value = 0, byte additionalValue = 0)
        {
            return await new DaliCmdCdDev(Transport).WriteToCDDeviceAsync(busNo, addr, cmd, value, additionalValue);
        }

        //IEC62386103#instance

        public DaliAnswer WriteToCDInsStandard(byte busNo, CDAddr addr, CDInsCmd cmd, uint value = 0)
        {
            // Instance commands take a CDAddr rather than a CGAddr, and CDInsCmd selects the
            // generic instance helper.
            return new DaliCmdCdInstance(Transport).WriteToCDInsStandard(busNo, addr, cmd, value);
        }


        public async Task<DaliAnswer> WriteToCDInsStandardAsync(byte busNo, CDAddr addr, CDInsCmd cmd, uint value = 0)
        {
            return await new DaliCmdCdInstance(Transport).WriteToCDInsStandardAsync(busNo, addr, cmd, value);
        }

        //cg_cd instance, push button

        public DaliAnswer WriteToCDInsPushButton(byte busNo, CDAddr addr, CDPbInsCmd cmd, uint value = 0)
        {
            // Push-button instances have their own command enum and helper, with the same bus,
            // address and value arguments.
            return new DaliCmdCdInstancePb(Transport).WriteToCDInsPushButton(busNo, addr, cmd, value);
        }

        public async Task<DaliAnswer> WriteToCDInsPushButtonAsync(byte busNo, CDAddr addr, CDPbInsCmd cmd, uint value = 0)
        {
            return await new DaliCmdCdInstancePb(Transport).WriteToCDInsPushButtonAsync(busNo, addr, cmd, value);
        }

        //cg_cd instance, motion sensor

        public DaliAnswer WriteToCDInsMotionSensor(byte busNo, CDAddr addr, CDMsInsCmd cmd, uint value = 0)
        {
            // Motion-sensor instance writes follow the same per-call helper pattern with
            // CDMsInsCmd.
            return new DaliCmdCdInstanceMotion(Transport).WriteToCDInsMotionSensor(busNo, addr, cmd, value);
        }

        public async Task<DaliAnswer> WriteToCDInsMotionSensorAsync(byte busNo, CDAddr addr, CDMsInsCmd cmd, uint value = 0)
        {
            return await new DaliCmdCdInstanceMotion(Transport).WriteToCDInsMotionSensorAsync(busNo, addr, cmd, value);
        }

        //cg_cd instance, light sensor

        public DaliAnswer WriteToCDInsLightSensor(byte busNo, CDAddr addr, CDLsInsCmd cmd, uint value = 0)
        {
            // Light-sensor instance writes use CDLsInsCmd and a fresh helper per call.
            return new DaliCmdCdInstanceLight(Transport).WriteToCDInsLightSensor(busNo, addr, cmd, value);
        }

        public async Task<DaliAnswer> WriteToCDInsLightSensorAsync(byte busNo, CDAddr addr, CDLsInsCmd cmd, uint value = 0)
        {
            return await new DaliCmdCdInstanceLight(Transport).WriteToCDInsLightSensorAsync(busNo, addr, cmd, value);
        }

        //cg_cd instance, switch

        public DaliAnswer WriteToCDInsSwitch(byte busNo, CDAddr addr, CDSwInsCmd cmd, uint value = 0)
        {
            // Switch instance writes use CDSwInsCmd; the async twin below mirrors it.
            return new DaliCmdCdInstanceSwitch(Transport).WriteToCDInsSwitch(busNo, addr, cmd, value);
        }

        public async Task<DaliAnswer> WriteToCDInsSwitchAsync(byte busNo, CDAddr addr, CDSwInsCmd cmd, uint value = 0)
        {
            return await new DaliCmdCdInstanceSwitch(Transport).WriteToCDInsSwitchAsync(busNo, addr, cmd, value);
        }

        //cg_cd instance, communication sensor

        public DaliAnswer WriteToCDInsComSensor(byte busNo, CDAddr addr, CDComInsCmd cmd, uint value = 0)
        {
            // Communication-sensor instance writes use CDComInsCmd and their own helper.
            return new DaliCmdCdInstanceCom(Transport).WriteToCDInsComSensor(busNo, addr, cmd, value);
        }

        public async Task<DaliAnswer> WriteToCDInsComSensorAsync(byte busNo, CDAddr addr, CDComInsCmd cmd, uint value = 0)
        {
            return await new DaliCmdCdInstanceCom(Transport).WriteToCDInsComSensorAsync(busNo, addr, cmd, value);
        }

        //Control cmd

        public DaliAnswer WriteToControl(byte busNo, ControlCmd cmd,uint value = 0)
        {
            // Control commands take no address, only the bus number, the command and an optional
            // value that defaults to 0.
            return new DaliCmdControl(Transport).WriteToControl(busNo, cmd, value);
        }

        public DaliAnswer WriteToControlBytes(byte busNo, ControlCmd cmd, byte[] value)
        {
            // The byte array goes to the helper unchanged; there is no async form of this byte
            // variant here.
            return new DaliCmdControl(Transport).WriteToControlBytes(busNo, cmd, value);
        }

        public async Task<DaliAnswer> WriteToControlAsync(byte busNo, ControlCmd cmd, uint value = 0)
        {
            return await new DaliCmdControl(Transport).WriteToControlAsync(busNo, cmd, value);
        }

        public DaliAnswer WriteToMiriVan(byte busNo,CGAddr addr, MiriVan cmd, bool forCd = true, bool isWritedata = false)
        {
            // isWritedata only marks the calls that close a parameter write; the frame is the same.
            return new DaliCmdMiriVan(Transport).WriteToMiriVan(busNo, addr, cmd, forCd);
        }

        public async Task<DaliAnswer> WriteToMiriVanAsync(byte busNo, CGAddr addr, MiriVan cmd, bool forCd = true)
        {
            return await new DaliCmdMiriVan(Transport).WriteToMiriVanAsync(busNo, addr, cmd, forCd);
        }

        public void WriteToBEGValue(byte busNo, CGAddr addr, BEGValueType valueType, byte value0, byte value1 = 0, byte value2 = 0, bool forCd = true)
        {
            // Unlike the other writes, this one returns no DaliAnswer; value1 and value2 default
            // to 0 when only value0 is needed.
            new DaliCmdBegValue(Transport).WriteToBEGValue(busNo, addr, valueType, value0, value1, value2, forCd);
        }

        #region  Binding_info
        private void DownloadOneBindingInfo(byte busNo, byte devIdx, byte shortAddr, byte devType, ushort groupInfo, byte minLev, byte resolution, byte maxLev = 100)
        {
            // Takes both minLev and resolution, while the lamp and sensor variants below each
            // expose only one of the two.
            new DaliBinding(Transport).DownloadOneBindingInfo(busNo, devIdx, shortAddr, devType, groupInfo, minLev, resolution, maxLev);
        }

        public void DownloadOneLampBindingInfo(
            byte busNo, 
            byte devIdx, 
            byte shortAddr, 
            byte devType, 
            ushort groupInfo = 0, 
            byte minLev = 0, 
            byte maxLev = 100)
        {
            // With the defaults, groupInfo and minLev are 0 and maxLev is 100, so a call that
            // gives only bus, index, address and type gets those values.
            new DaliBinding(Transport).DownloadOneLampBindingInfo(busNo, devIdx, shortAddr, devType, groupInfo, minLev, maxLev);
        }

        public void DownloadOneSensorBindingInfo(
            byte busNo, 
            byte devIdx, 
            byte shortAddr, 
            byte devType, 
            ushort groupInfo = 0, 
            byte resolution = 0)
        {
            // The sensor form takes resolution instead of a level range; groupInfo and resolution
            // both default to 0.
            new DaliBinding(Transport).DownloadOneSensorBindingInfo(busNo, devIdx, shortAddr, devType, groupInfo, resolution);
        }

        public void EraseBindingDevices(byte busNo)
        {
            // Takes a single bus number, so clearing several buses needs one call for each.
            new DaliBinding(Transport).EraseBindingDevices(busNo);
        }

        #endregion

        #region Expect

        //cmd checking

        public void ExpectedCgCmdTransmitInTime(byte busNo, byte addr, byte cmd, int timeout)
        {
            // AsyncContext.Run blocks the calling thread and runs the async twin on a
            // single-threaded context until it finishes, so callers without async code can use it;
            // an exception from the watcher is rethrown here.
            AsyncContext.Run(async () => await ExpectedCgCmdTransmitInTimeAsync(busNo, addr, cmd, timeout));
        }

        public async Task ExpectedCgCmdTransmitInTimeAsync(byte busNo, byte addr, byte cmd, int timeout)
        {
            // Gear frames put the command in the second slot and pad the third with 0x00, so only
            // the address and command bytes come from the caller.
            DaliCmdData cmdData = new DaliCmdData(addr, cmd, 0x00, DaliCmdType.StdCmd, busNo);
            // The second false is a separate argument to Expect, not the constructor flag; both
            // are false here, and this class has no exclusive variant of the transmit check.
            await new DaliExpectCmdTransmitted(Transport, false).Expect(cmdData, false, timeout);
        }

        public void ExpectedCgCmdRcvInTime(byte busNo, byte addr, byte cmd, int timeout)
        {
            AsyncContext.Run(async () => await ExpectedCgCmdRcvInTimeAsync(busNo, addr, cmd, timeout));
        }

        public async Task ExpectedCgCmdRcvInTimeAsync(byte busNo, byte addr, byte cmd, int timeout)
        {
            DaliCmdData cmdData = new DaliCmdData(addr, cmd, 0x00, DaliCmdType.StdCmd, busNo);
            // The constructor flag is false here and true in the Exclusive variant below; that
            // flag is the only difference between the two methods.
            await new DaliExpectCmdReceived(Transport, false).Expect(cmdData, timeout);
        }

        public void ExpectedCgCmdRcvInTimeExclusive(byte busNo, byte addr, byte cmd, int timeout)
        {
            AsyncContext.Run(async () => await ExpectedCgCmdRcvInTimeExclusiveAsync(busNo, addr, cmd, timeout));
        }

        public async Task ExpectedCgCmdRcvInTimeExclusiveAsync(byte busNo, byte addr, byte cmd, int timeout)
        {
            DaliCmdData cmdData = new DaliCmdData(addr, cmd, 0x00, DaliCmdType.StdCmd, busNo);
            await new DaliExpectCmdReceived(Transport, true).Expect(cmdData, timeout);
        }


        public void ExpectedCdCmdRcvInTime(byte busNo, byte addr, byte cmd0, byte cmd1, int timeout)
        {
            AsyncContext.Run(async () => await ExpectedCdCmdRcvInTimeAsync(busNo, addr, cmd0, cmd1, timeout));
        }

        public async Task ExpectedCdCmdRcvInTimeAsync(byte busNo, byte addr, byte cmd0, byte cmd1, int timeout)
        {
            // Both command bytes come from the caller, unlike the gear checks that fix the third
            // byte at 0x00; the type stays StdCmd.
            DaliCmdData cmdData = new DaliCmdData(addr, cmd0, cmd1, DaliCmdType.StdCmd, busNo);
            await new DaliExpectCmdReceived(Transport, false).Expect(cmdData, timeout);
        }

        public void ExpectedCdCmdRcvInTimeExclusive(byte busNo, byte addr, byte cmd0, byte cmd1, int timeout)
        {
            AsyncContext.Run(async () => await ExpectedCdCmdRcvInTimeExclusiveAsync(busNo, addr, cmd0, cmd1, timeout));
        }

        public async Task ExpectedCdCmdRcvInTimeExclusiveAsync(byte busNo, byte addr, byte cmd0, byte cmd1, int timeout)
        {
            DaliCmdData cmdData = new DaliCmdData(addr, cmd0, cmd1, DaliCmdType.StdCmd, busNo);
            // Exclusive twin of the control-device check above; only the constructor flag differs.
            await new DaliExpectCmdReceived(Transport, true).Expect(cmdData, timeout);
        }

        public void ExpectedMiriVanRcvInTime(byte busNo, byte addr, byte cmd, int timeout)
        {
            AsyncContext.Run(async () => await ExpectedMiriVanRcvInTimeAsync(busNo, addr, cmd, timeout));
        }

        public async Task ExpectedMiriVanRcvInTimeAsync(byte busNo, byte addr, byte cmd, int timeout)
        {
            // Branelix checks are told apart from standard ones by DaliCmdType.MiriVan, not by
            // the byte values. The same address and command with StdCmd would describe a different
            // frame.
            DaliCmdData cmdData = new DaliCmdData(addr, cmd, 0x00, DaliCmdType.MiriVan, busNo);
            await new DaliExpectCmdReceived(Transport, false).Expect(cmdData, timeout);
        }

        public void ExpectedMiriVanRcvInTimeExclusive(byte busNo, byte addr, byte cmd, int timeout)
        {
            AsyncContext.Run(async () => await ExpectedMiriVanRcvInTimeExclusiveAsync(busNo, addr, cmd, timeout));
        }

        public async Task ExpectedMiriVanRcvInTimeExclusiveAsync(byte busNo, byte addr, byte cmd, int timeout)
        {
            DaliCmdData cmdData = new DaliCmdData(addr, cmd, 0x00, DaliCmdType.MiriVan, busNo);
            // Same frame as the non-exclusive MiriVan check; only the flag passed to
            // DaliExpectCmdReceived changes.
            await new DaliExpectCmdReceived(Transport, true).Expect(cmdData, timeout);
        }

        //answer checking

        public DaliAnswer ExpectedAnswerForCgCmdInTime(byte busNo, byte addr, byte cmd, int timeout)
        {
            // AsyncContext.Run returns the delegate's result, so the blocking caller gets the same
            // DaliAnswer the async twin produces.
            return AsyncContext.Run(async () => await ExpectedAnswerForCgCmdInTimeAsync(busNo, addr, cmd, timeout));
        }

        public async Task<DaliAnswer> ExpectedAnswerForCgCmdInTimeAsync(byte busNo, byte addr, byte cmd, int timeout)
        {
            // Answer watching goes through DaliExpectAnswerForCmd, which takes no exclusive flag;
            // the frame is built the same way as in the gear receive checks.
            DaliCmdData cmdData = new DaliCmdData(addr, cmd, 0x00, DaliCmdType.StdCmd, busNo);
            return await new DaliExpectAnswerForCmd(Transport).Expect(cmdData, timeout);
        }

        public DaliAnswer ExpectedAnswerForCdCmdInTime(byte busNo, byte addr, byte cmd, int timeout)
        {
            return AsyncContext.Run(async () => await ExpectedAnswerForCdCmdInTimeAsync(busNo, addr, cmd, timeout));
        }

        public async Task<DaliAnswer> ExpectedAnswerForCdCmdInTimeAsync(byte busNo, byte addr, byte cmd,int timeout)
        {
            // The command moves to the third slot and the second is fixed at 0xFE. For addr 5 and
            // cmd 0x30, the watcher looks for (5, 0xFE, 0x30) rather than the (5, 0x30, 0x00) that
            // the gear answer check would build.
            DaliCmdData cmdData = new DaliCmdData(addr, 0xFE, cmd, DaliCmdType.StdCmd, busNo);
            return await new DaliExpectAnswerForCmd(Transport).Expect(cmdData, timeout);
        }

        public DaliAnswer ExpectedAnswerForMiriVanInTime(byte busNo, byte addr, byte cmd, int timeout)
        {
            return AsyncContext.Run(async () => await ExpectedAnswerForMiriVanInTimeAsync(busNo, addr, cmd, timeout));
        }

        public async Task<DaliAnswer> ExpectedAnswerForMiriVanInTimeAsync(byte busNo, byte addr, byte cmd,int timeout)
        {
            // The second byte here is 0xFF, while the Branelix receive checks above pad with 0x00.
            // The answer watcher therefore looks for a frame those checks would not match, so the
            // two forms cannot share one DaliCmdData.
            DaliCmdData cmdData = new DaliCmdData(addr, cmd, 0xFF, DaliCmdType.MiriVan, busNo);
            return await new DaliExpectAnswerForCmd(Transport).Expect(cmdData, timeout);
        }
        #endregion
    }
}
