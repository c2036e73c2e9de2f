// Tests of the DALI library's waits (L7) and timeouts; they switch the static DaliSettingProperty flags, so they run alone.
using System.IO.DaliClient;
using System.Threading.Tasks;
using Xunit;

namespace DaliLibraryTests
{
    /// <summary>
    /// Disabling parallelization keeps every class marked with this collection name from running
    /// alongside other tests while it flips the static flags.
    /// </summary>
    [CollectionDefinition("DaliSettingProperty", DisableParallelization = true)]
    public class DaliSettingPropertyCollection
    {
    }

    [Collection("DaliSettingProperty")]
    public class DaliWaitTests
    {
        private const byte Bus = 1;
        /// <summary>
        /// xUnit builds a new instance of the class for each test, so each test gets its own
        /// gateway, transport and connected client.
        /// </summary>
        private readonly Rig _rig = new Rig();

        [Fact]
        public async Task TransmitWaitEndsWhenTheCommandIsSent()
        {
            // With this flag false, a wait that misses its frame throws (compare the last test),
            // so a missed frame fails the test instead of passing silently.
            DaliSettingProperty.DaliExceptionIgnore = false;
            try
            {
                // The wait is created before the write and awaited after it, so the send happens
                // while the wait is already pending.
                var wait = _rig.Client.ExpectedCgCmdTransmitInTimeAsync(Bus, 0x0B, 0x05, 1000);
                _rig.Client.WriteToCGStandard(Bus, CGAddr.ShortA5, CGStdCmd.RecallMaxLevel);
                await wait;
            }
            finally
            {
                DaliSettingProperty.DaliExceptionIgnore = true;
            }
        }

        [Fact]
        public async Task ReceiveWaitEndsWhenAnotherMasterSendsTheCommand()
        {
            DaliSettingProperty.DaliExceptionIgnore = false;
            try
            {
                var wait = _rig.Client.ExpectedCgCmdRcvInTimeAsync(Bus, 0x0B, 0x05, 1000);
                // The injected frame comes from the gateway side rather than from this client,
                // standing in for a frame sent by another master.
                _rig.Gateway.InjectBusFrame(Bus, 0x0B, 0x05);
                await wait;
            }
            finally
            {
                DaliSettingProperty.DaliExceptionIgnore = true;
            }
        }

        [Fact]
        public async Task ExclusiveReceiveWaitFailsWhenAnotherFrameComesFirst()
        {
            DaliSettingProperty.DaliExceptionIgnore = false;
            try
            {
                // An exclusive wait accepts only the expected frame as the next one seen.
                var wait = _rig.Client.ExpectedCdCmdRcvInTimeExclusiveAsync(Bus, 0x07, 0xFE, 0x30, 1000);
                _rig.Gateway.InjectBusFrame(Bus, 0x07, 0xFE, 0x31);
                _rig.Gateway.InjectBusFrame(Bus, 0x07, 0xFE, 0x30);
                // The first injected frame differs in its last byte (0x31 against 0x30), so the
                // wait fails even though the matching frame follows.
                await Assert.ThrowsAsync<DaliUnexpectedFrameException>(() => wait);
            }
            finally
            {
                DaliSettingProperty.DaliExceptionIgnore = true;
            }
        }

        [Fact]
        public async Task AnswerWaitSeesTheAnswerToAQuery()
        {
            // The query below should return this stored level as a one-byte answer.
            _rig.Gateway.AddGear(Bus, 5, 6).ActualLevel = 0x80;

            var wait = _rig.Client.ExpectedAnswerForCgCmdInTimeAsync(Bus, 0x0B, 0xA0, 1000);
            _rig.Client.WriteToCGStandard(Bus, CGAddr.ShortA5, CGStdCmd.QueryActualLevel);
            var answer = await wait;

            Assert.Equal(DaliAnswerType.Answer_Received_Normal, answer.AnswerType);
            Assert.Equal(new byte[] { 0x80 }, answer.AnswerData);
        }

        [Fact]
        public void ConfirmedSendTwiceWaitsForBothTransmissions()
        {
            _rig.Gateway.AddGear(Bus, 5, 6);
            // Turning off the confirm-ignore flag makes the write wait for transmission
            // confirmation, and the exception flag makes a missed confirmation throw.
            DaliSettingProperty.DaliTransmittedConfirmIgnore = false;
            DaliSettingProperty.DaliExceptionIgnore = false;
            try
            {
                _rig.Client.WriteToCGStandard(Bus, CGAddr.ShortA5, CGStdCmd.StoreTheDtrAsPowerOnLevel, 120);
            }
            finally
            {
                DaliSettingProperty.DaliTransmittedConfirmIgnore = true;
                DaliSettingProperty.DaliExceptionIgnore = true;
            }

            // The flags are back at their defaults here, and querying the power-on level checks
            // that 120 was actually stored.
            var answer = _rig.Client.WriteToCGStandard(Bus, CGAddr.ShortA5, CGStdCmd.QueryPowerOnLevel);
            Assert.Equal(new byte[] { 120 }, answer.AnswerData);
        }

        [Fact]
        public void AnswerWaitWithoutFrameIsNullOrTimeoutException()
        {
            // With the default flags, 100 ms without a frame yields Answer_Null and a zeroed
            // three-byte payload.
            var answer = _rig.Client.ExpectedAnswerForCgCmdInTime(Bus, 0x0B, 0xA0, 100);
            Assert.Equal(DaliAnswerType.Answer_Null, answer.AnswerType);
            Assert.Equal(new byte[3], answer.AnswerData);

            DaliSettingProperty.DaliExceptionIgnore = false;
            try
            {
                // The same wait with the exception flag off throws instead.
                Assert.Throws<DaliTimeoutException>(() => _rig.Client.ExpectedAnswerForCgCmdInTime(Bus, 0x0B, 0xA0, 100));
            }
            finally
            {
                DaliSettingProperty.DaliExceptionIgnore = true;
            }
        }
    }
}
