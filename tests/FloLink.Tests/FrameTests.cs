/*
 * Feeds hand-built reply frames one byte at a time into binaryReply and checks what it decodes. It
 * covers framing after leading noise, checksum and status errors, and how data bytes of each
 * length become an integer or float value. Frame computes the checksum with FloMeterComms.Crc8, so
 * its frames carry a checksum the receiver accepts unless a test alters them.
 */
using System.Linq;
using evaBinaryComms;
using Xunit;

namespace FloLink.Tests
{
    public class FrameTests
    {
        private static binaryReply Receive(params byte[] bytes)
        {
            binaryReply reply = new binaryReply();
            foreach (byte b in bytes)
                reply.receiveByte(b);
            return reply;
        }

        private static byte[] Frame(byte status, byte cmd, params byte[] data)
        {
            // Layout is start byte, status, command, data length, data, checksum; e.g. Frame(0,
            // 0x43, 0x34, 0x12) gives seven bytes, B4 00 43 02 34 12, then the CRC.
            byte[] frame = new byte[5 + data.Length];
            frame[0] = 0xB4;
            frame[1] = status;
            frame[2] = cmd;
            frame[3] = (byte)data.Length;
            data.CopyTo(frame, 4);
            byte crc = 0;
            // The CRC runs from a zero seed over every byte but the last, start byte included, and
            // fills that last slot.
            for (int i = 0; i < frame.Length - 1; i++)
                crc = FloMeterComms.Crc8(crc, frame[i]);
            frame[frame.Length - 1] = crc;
            return frame;
        }

        [Fact]
        public void FrameAfterNoiseIsReceivedWithItsValue()
        {
            byte[] frame = Frame(0, 0x43, 0x34, 0x12);
            // The two bytes ahead of the start byte must be skipped; data 34 12 reads as 0x1234,
            // low byte first.
            binaryReply reply = Receive(new byte[] { 0x01, 0x99 }.Concat(frame).ToArray());
            Assert.True(reply.received);
            Assert.True(reply.isOK);
            Assert.Equal(0x43, reply.command);
            Assert.Equal(0x1234, reply.value);
        }

        [Fact]
        public void CrcMismatchGivesChecksumError()
        {
            byte[] frame = Frame(0, 0x40, 7);
            // Changing a data byte after the CRC was computed leaves the stored checksum stale.
            frame[4] = 8;
            binaryReply reply = Receive(frame);
            Assert.True(reply.received);
            Assert.Equal(errorEnum.ERR_CHKSUM, reply.errorCode);
            // A frame with a valid checksum but status byte 0x15 yields ERR_PARAM instead.
            Assert.Equal(errorEnum.ERR_PARAM, Receive(Frame(0x15, 0x43)).errorCode);
        }

        [Fact]
        public void ValuesConvertByLength()
        {
            // One byte is not sign-extended (0xFE is 254), while four 0xFF bytes read as -1; a
            // three-byte buffer gives 0, as does a two-byte float buffer.
            Assert.Equal(0xFE, Receive(Frame(0, 0x41, 0xFE)).value);
            Assert.Equal(-1, Receive(Frame(0, 0x41, 0xFF, 0xFF, 0xFF, 0xFF)).value);
            binaryReply reply = new binaryReply();
            Assert.Equal(0, reply.getValueFromBuffer(new byte[3] { 1, 2, 3 }));
            Assert.Equal(2.5f, reply.getFPValueFromBuffer(System.BitConverter.GetBytes(2.5f)));
            Assert.Equal(0f, reply.getFPValueFromBuffer(new byte[2]));
            // float_t_from rounds to six decimals, so 1/3 becomes 0.333333.
            Assert.Equal(0.333333f, reply.float_t_from(System.BitConverter.GetBytes(1f / 3)));
        }
    }
}
