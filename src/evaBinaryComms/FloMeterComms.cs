/*
 * Talks to a flow meter over either a serial port or a WinUSB device, picked once by which
 * constructor runs, and wraps each meter command in a typed method. Every command goes through
 * SendCommand, which frames the payload as 0xB4, 0xFF, command, length, data and a CRC-8 byte. On
 * the serial path it then waits for the receive handler to fill the shared syncReply, with a mutex
 * guarding the port and waitingOnBinaryReply telling the handler a reply is wanted. On the USB
 * path it reads the reply straight from the in-pipe and checks its framing and checksum. Callers
 * construct, call the matching Connect (which also caches model, version and serial from
 * whoAreYou), issue commands, then Disconnect.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO.Ports;
using System.Threading;
using MadWizard.WinUSBNet;

namespace evaBinaryComms
{
    public class FloMeterComms
    {
        #region variables
        /// <summary>
        /// Indexed directly by the model code returned in whoAreYou, so it must keep one entry for
        /// each of the sixteen codes 0x0 to 0xF; for example, model 4 gives "EB40".
        /// </summary>
        public readonly string[] modelStrings = { "?0?", "RT10", "RT40", "?3?", "EB40", "?5?", "?6?", "?7?", "?8?", "?9?", "?A?", "4-20mA Transmitter", "?C?", "?D?", "?E?", "?F?" };
        /// <summary>
        /// Entry 0 is used when the status error flags are zero; entries 1 and 2 match flag bits
        /// 0x01 and 0x02.
        /// </summary>
        public readonly string[] error_flag_string = { "No Error", "Output pulse resolution is too high", "Batch size is too big" };
        /// <summary>
        /// Indexed by the volUnit_t value from the status packet, so its order must follow that
        /// enum.
        /// </summary>
        public readonly string[] volUnit_string = { "L", "Gal", "m3", "lb", "kg", "iGal", "cc", "qt", "fl oz", "cu.ft", "barrels", " " };
        /// <summary>
        /// Indexed by the timeUnit_t value from the status packet and appended after the volume
        /// unit to form a rate such as "L/min".
        /// </summary>
        public readonly string[] timeUnit_string = { "/sec", "/min", "/hr", "/day" };
        public string serialNumber;
        public float version;
        public model_t model;
        public string modelName;
        /// <summary>
        /// Reply object shared between SendCommand and SerialDataHandler on the serial path; a
        /// fresh instance is made before each send, and after a successful send the caller's reply
        /// is this same object.
        /// </summary>
        private protected binaryReply syncReply;
        /// <summary>
        /// Smallest reply with no data: header, error code, command, length and checksum.
        /// </summary>
        private protected const int MIN_BINARY_PACKET_SIZE = 5;
        /// <summary>
        /// Serialises use of the serial port between commands, Connect and Disconnect; only the
        /// serial constructor creates it.
        /// </summary>
        Mutex comPortMutex;
        public SerialPort comPort;
        binaryReply asyncReply;
        /// <summary>
        /// Packet currently being assembled byte by byte by the receive handler; it is replaced
        /// with a new instance after each complete packet.
        /// </summary>
        binaryReply tempReply = new binaryReply();
        string ASCIIReplyBuffer = "";
        /// <summary>
        /// Set by SendCommand while it waits, so the receive handler only copies a finished packet
        /// into syncReply when someone is waiting for it.
        /// </summary>
        bool waitingOnBinaryReply;
        bool waitingOnASCIIReply;
        public const String FenrinixGUIDstring = "{C99F828F-816F-4715-BB3C-8F8024C25100}";
        USBDevice meterHandle;
        USBInterface commInterface;
        /// <summary>
        /// Milliseconds; used as the wait for every command and as the transfer timeout of both USB
        /// pipes.
        /// </summary>
        private protected readonly int DEFAULT_TIMEOUT = 500;
        /// <summary>
        /// Fixed by the constructor and checked by Connect, Disconnect and SendCommand to pick the
        /// transport.
        /// </summary>
        commType_t _currentCommType;

        #endregion

        #region Comms functions

        /// <summary>
        /// The USB constructor creates no serial port or mutex; the transport type is set only for
        /// a non-null device, otherwise it keeps the default value of commType_t and
        /// Connect(USBDeviceInfo) returns false.
        /// </summary>
        public FloMeterComms(USBDeviceInfo meter)
        {
            model = model_t.modelRT10;

            if (meter != null)
                _currentCommType = commType_t.WinUSB;
        }

        /// <summary>
        /// Sets up the serial port object without opening it; the transport type is set only for a
        /// non-empty port name. The one-second read timeout also sets how long Connect and
        /// Disconnect wait for the mutex (two seconds).
        /// </summary>
        public FloMeterComms(string _port)
        {
            if (_port.Length > 0)
                _currentCommType = commType_t.COMPort;

            asyncReply = new binaryReply();
            comPort = new SerialPort();
            comPortMutex = new Mutex();

            comPort.ReadTimeout = 1000;
            comPort.DataReceived += new SerialDataReceivedEventHandler(SerialDataHandler);
            model = model_t.modelRT10;
        }

        /// <summary>
        /// Closes whichever link is open when the object is collected; all exceptions are swallowed
        /// because one escaping a finalizer ends the process.
        /// </summary>
        ~FloMeterComms()
        {
            try
            {
                if (_currentCommType == commType_t.WinUSB && meterHandle != null)
                    Disconnect();
                if (_currentCommType == commType_t.COMPort && comPort != null)
                {
                    Disconnect();

                    // Removing a new delegate works because delegate equality compares the target
                    // object and method, so this detaches the handler added in the constructor.
                    comPort.DataReceived -= new SerialDataReceivedEventHandler(SerialDataHandler);
                    comPortMutex.Close();

                    comPort.Dispose();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns true once the port opens at 115200 baud, even when the identify query fails; in
        /// that case version, model, serial and name keep their previous values. Any exception,
        /// such as a missing or busy port, yields false.
        /// </summary>
        public bool Connect(string _comPort)
        {
            whoAreYouData parse;

            try
            {
                if (_currentCommType != commType_t.COMPort)
                    return false;

                // The wait result is ignored, so the port is reconfigured whether or not the mutex
                // was obtained within two read timeouts. The mutex is released even when the port
                // fails to open.
                comPortMutex.WaitOne(comPort.ReadTimeout * 2);
                try
                {
                    // An already open port is closed first so the object can be pointed at a new
                    // port name.
                    if (comPort.IsOpen)
                        comPort.Close();

                    comPort.PortName = _comPort;
                    comPort.BaudRate = 115200;
                    comPort.Open();
                }
                finally
                {
                    comPortMutex.ReleaseMutex();
                }

                if (whoAreYou(out parse))
                {
                    version = parse.version / 10.0f;
                    model = parse.model;
                    serialNumber = parse.serial;
                    modelName = parse.modelName;
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool Connect(USBDeviceInfo meter)
        {
            // Returns true once the device opens, whatever the identify query returns; a device
            // opened before, or one left half set up by a failure, is closed.
            whoAreYouData parse;

            try
            {
                if (_currentCommType != commType_t.WinUSB)
                    return false;

                Disconnect();
                meterHandle = new USBDevice(meter);
                // Uses the first interface of the device and its in and out pipes for all later
                // traffic.
                commInterface = meterHandle.Interfaces[0];
                commInterface.InPipe.Policy.PipeTransferTimeout = DEFAULT_TIMEOUT;
                commInterface.OutPipe.Policy.PipeTransferTimeout = DEFAULT_TIMEOUT;

                // With this policy a write that exactly fills USB packets is ended by a
                // zero-length packet, so the device can tell where the command ends.
                commInterface.OutPipe.Policy.ShortPacketTerminate = true;
                if (whoAreYou(out parse))
                {
                    version = parse.version / 10.0f;
                    model = parse.model;
                    serialNumber = parse.serial;
                    modelName = parse.modelName;
                }

                return true;
            }
            catch
            {
                Disconnect();
                return false;
            }
        }

        /// <summary>
        /// Always returns true. On the serial path unread bytes are drained with ReadExisting
        /// before closing, and the mutex wait result is ignored. On the USB path the handle is
        /// disposed and cleared, which is how the USB Connect tells an open device.
        /// </summary>
        public bool Disconnect()
        {
            if (comPort != null && _currentCommType == commType_t.COMPort)
            {
                comPortMutex.WaitOne(comPort.ReadTimeout * 2);

                if (comPort.IsOpen)
                {
                    comPort.ReadExisting();
                    comPort.Close();
                }

                comPortMutex.ReleaseMutex();
            }

            if (meterHandle != null && _currentCommType == commType_t.WinUSB)
            {
                meterHandle.Dispose();
                meterHandle = null;
            }
            return true;
        }

        /// <summary>
        /// Overload for commands whose payload is one integer: a null value sends no data,
        /// otherwise intValueToBuffer packs it into 1, 2 or 4 little-endian bytes. For example, 0
        /// becomes a one-byte payload of 0x00, the same bytes the methods with an explicit one-byte
        /// zero array send.
        /// </summary>
        private protected bool SendCommand(command _cmd, int? _data, int _timeout, ref binaryReply _reply)
        {
            byte[] _localData = new byte[4];
            int _datalength;
            if (_data == null)
                _datalength = 0;
            else
                _datalength = intValueToBuffer(_data.Value, ref _localData);

            return SendCommand(_cmd, _localData, _datalength, _timeout, ref _reply);
        }

        /// <summary>
        /// Frames, sends and (unless the timeout is 0) waits for the reply. The return value only
        /// reports transport success; callers must still check the reply's error flags. On failure
        /// the caller's reply carries ERR_CMD_FAIL, ERR_TIMEOUT, ERR_COMMAND or ERR_CHKSUM.
        /// </summary>
        private protected bool SendCommand(command _cmd, byte[] _data, int _datalength, int _timeout, ref binaryReply _reply)
        {
            // Fixed 100-byte frame: with a 4-byte header and 1 checksum byte it leaves room for at
            // most 95 data bytes.
            byte[] commandPacket = new byte[100];
            byte[] returnPacket = new byte[100];

            int packetSize;
            int returnBytes;
            byte calcChecksum = 0x00;

            commandPacket[0] = 0xB4;
            commandPacket[1] = 0xFF;
            commandPacket[2] = (byte)_cmd;
            
            if (_data == null || _datalength == 0)
            {
                commandPacket[3] = 0x00;
            }
            else
            {
                // The length goes into a single byte, so the payload length must stay below 256 as
                // well as fitting in the buffer.
                commandPacket[3] = (byte)_datalength;
                for (int x = 0; x < _datalength; x++)
                {
                    commandPacket[4 + x] = _data[x];
                }
            }

            // Header plus data plus checksum; for a command with no data this is 5 bytes, and the
            // checksum covers the first 4.
            packetSize = 4 + _datalength + 1;

            byte checksum = 0x00;
            for (int x = 0; x < packetSize - 1; x++)
            {
                // CRC-8 chained over every byte before the checksum slot, starting from zero; the
                // meter's replies are checked the same way below.
                checksum = Crc8(checksum, commandPacket[x]);
            }
            commandPacket[packetSize - 1] = checksum;

            try
            {
                if (_currentCommType == commType_t.COMPort)
                {
                    // Waits up to three seconds for the port; if another command still holds it,
                    // this one fails without sending.
                    if (comPortMutex.WaitOne(3000, false) == false)
                    {
                        _reply.errorCode = errorEnum.ERR_CMD_FAIL;
                        return false;
                    }

                    syncReply = new binaryReply();
                    waitingOnBinaryReply = true;
                    comPort.Write(commandPacket, 0, packetSize);

                    // A timeout of 0 means send only: the mutex is released and true is returned
                    // without waiting, leaving the caller's reply unchanged.
                    if (_timeout == 0)
                    {
                        waitingOnBinaryReply = false;
                        comPortMutex.ReleaseMutex();
                        return true;
                    }

                    // Polls the flag that SerialDataHandler sets on its own thread once a complete
                    // non-async packet arrives.
                    while (syncReply.received == false)
                    {
                        Thread.Sleep(10);

                        // Each pass sleeps 10 ms but takes 15 off the budget, so with the default
                        // 500 the loop gives up after 34 passes (500 − 34×15 = −10), roughly 340
                        // ms of sleeping.
                        _timeout -= 15;
                        if (_timeout < 0)
                        {
                            waitingOnBinaryReply = false;
                            _reply.errorCode = errorEnum.ERR_TIMEOUT;
                            comPortMutex.ReleaseMutex();
                            return false;
                        }
                    }

                    waitingOnBinaryReply = false;
                    // Hands the caller the shared object itself, so later reads of syncReply and
                    // of the caller's reply see the same data.
                    _reply = syncReply;

                    comPortMutex.ReleaseMutex();
                    return true;
                }
                else if (_currentCommType == commType_t.WinUSB)
                {
                    syncReply = new binaryReply();

                    commInterface.OutPipe.Write(commandPacket, 0, packetSize);

                    // One read of up to 100 bytes is treated as the whole reply; there is no
                    // reassembly across reads.
                    returnBytes = commInterface.InPipe.Read(returnPacket, 0, 100);

                    if (returnBytes == 0 || returnBytes < MIN_BINARY_PACKET_SIZE)
                    {
                        syncReply.errorCode = errorEnum.ERR_COMMAND;
                        _reply = syncReply;
                        return false;
                    }

                    if (returnPacket[0] != 0xB4)
                    {
                        syncReply.errorCode = errorEnum.ERR_COMMAND;
                        _reply = syncReply;
                        return false;
                    }

                    // Reply byte 1 holds the meter's error code; it is recorded before the
                    // checksum test, which overrides it with ERR_CHKSUM on a mismatch.
                    syncReply.errorCode = (errorEnum)returnPacket[1];

                    for (int i = 0; i < returnBytes - 1; i++)
                    {
                        calcChecksum = Crc8(calcChecksum, returnPacket[i]);
                    }
                    if (calcChecksum != returnPacket[returnBytes - 1])
                    {
                        syncReply.errorCode = errorEnum.ERR_CHKSUM;
                        _reply = syncReply;
                        return false;
                    }

                    syncReply.command = returnPacket[2];
                    syncReply.dataLength = returnPacket[3];

                    // With a zero length no data array is created, so data stays as the new
                    // binaryReply left it.
                    if (syncReply.dataLength != 0)
                    {
                        syncReply.data = new byte[syncReply.dataLength];
                        Array.Copy(returnPacket, 4, syncReply.data, 0, syncReply.dataLength);
                    }

                    _reply = syncReply;
                    return true;
                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                // The usual cause is the port vanishing (an IO error). The code closes the port,
                // then for up to three seconds looks for the same port name and reopens it. A
                // successful reopen returns false instead of rethrowing; otherwise the exception
                // is rethrown, as it always is on the USB path.
                if (_currentCommType == commType_t.COMPort)
                {
                    // try to close any open port first
                    try
                    {
                        if (comPort.IsOpen)
                            comPort.Close();
                    }
                    catch { }// yes this a dirty way to do it
                    // sometimes the meter resets and causes weird sync issues
                    // IO exceptions occur if port dissapears that we are connected to
                    string _tempNames = "";
                    int _retryTimeout = 3000;

                    // dump the com port & mutex   bit of a hack as all comms happen in threads we need to release the mutex
                    // then attempt a more graceful clean up
                    // The mutex was taken before the failing write, so it is released here before
                    // being taken again for the cleanup.
                    comPortMutex.ReleaseMutex();

                    // Taken again with a short wait so the mutex is held while the port is
                    // reopened, and released on each way out below.
                    comPortMutex.WaitOne(100, false);

                    if (comPort.IsOpen == false) // comport closed need to see if the meter is back
                    {
                        do
                        {
                            // The port list is rebuilt on every pass so a device that reappears
                            // during the wait is noticed; passes are 100 ms apart, about 30 in
                            // all.
                            string[] availablePortNames = SerialPort.GetPortNames();
                            _tempNames = "";
                            foreach (string s in availablePortNames)
                            {
                                _tempNames += s + " ";
                            }

                            // see if the port is back
                            if (_tempNames.Contains(comPort.PortName))
                            {
                                try
                                {
                                    comPort.Open();
                                    comPortMutex.ReleaseMutex();
                                    return false;
                                }
                                catch { }
                            }
                            Thread.Sleep(100);
                            _retryTimeout -= 100;
                        } while (comPort.IsOpen == false && _retryTimeout > 0);
                    }

                    comPortMutex.ReleaseMutex();
                }
                throw ex;
            }
        }

        // latch a window event to the serial port received event
        private void SerialDataHandler(object sender, SerialDataReceivedEventArgs e)
        {
            if (comPort == null)
                return;
            if (!comPort.IsOpen)
                return;

            // In text mode every waiting byte is appended to ASCIIReplyBuffer; a NUL or carriage
            // return ends the mode, but bytes read later in the same loop still go to the text
            // buffer.
            if (waitingOnASCIIReply)
            {
                while (comPort.BytesToRead > 0)
                {
                    char tempChar = (char)comPort.ReadByte();
                    ASCIIReplyBuffer = ASCIIReplyBuffer + tempChar;
                    if (tempChar == '\0' || tempChar == '\r')
                        waitingOnASCIIReply = false;
                }
                return;
            }

            while (comPort.BytesToRead > 0)
            {
                // binaryReply.receiveByte builds the packet incrementally; its received flag marks
                // a complete packet, which may span several events.
                tempReply.receiveByte((byte)comPort.ReadByte());

                if (tempReply.received)
                {
                    // Packets flagged ERR_ASYNC are unsolicited and go to asyncParser; any other
                    // packet that arrives while no command is waiting is dropped.
                    if (tempReply.errorCode == errorEnum.ERR_ASYNC)
                        asyncParser(tempReply);
                    else
                    {
                        // Copies field by field into the object SendCommand is polling, and sets
                        // received last so the waiting thread sees the data before it stops
                        // waiting.
                        if (syncReply != null && waitingOnBinaryReply)
                        {
                            syncReply.address = tempReply.address;
                            syncReply.command = tempReply.command;
                            syncReply.dataLength = tempReply.dataLength;
                            if (syncReply.dataLength > 0)
                            {
                                syncReply.data = new byte[syncReply.dataLength];
                                tempReply.data.CopyTo(syncReply.data, 0);
                            }
                            syncReply.errorCode = tempReply.errorCode;
                            syncReply.value = tempReply.value;
                            syncReply.received = tempReply.received;
                        }
                    }
                    tempReply = new binaryReply();
                }
            }
        }

        // process async binary data packets sent by the meter
        private void asyncParser(binaryReply _asyncCmd)
        {
            // Ignores anything not flagged as an async packet.
            if (_asyncCmd.errorCode != errorEnum.ERR_ASYNC)
                return;

            switch (_asyncCmd.command)
            {
                default:
                    break;
            }
        }

        #endregion

        #region commands

        /// <summary>
        /// Re-reads the identity and updates the cached fields only on success; unlike Connect it
        /// reports whether the query worked.
        /// </summary>
        public bool RefreshID()
        {
            whoAreYouData parse;

            if (whoAreYou(out parse))
            {
                // The meter reports the version in tenths, so a raw 23 becomes 2.3.
                version = parse.version / 10.0f;
                model = parse.model;
                serialNumber = parse.serial;
                modelName = parse.modelName;
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Packs an integer into the smallest of 1, 2 or 4 little-endian bytes and returns that
        /// count; 3 never occurs. Example: 300 is 0x012C, so the length is 2 with bytes 0x2C, 0x01.
        /// A negative input becomes a large unsigned value and always takes 4 bytes.
        /// </summary>
        private protected int intValueToBuffer(int _longVal, ref byte[] _buffer)
        {
            int _length = 0;

            uint _value = (uint)_longVal;

            if (_value > 65535)
                _length = 4;
            else if (_value > 255)
                _length = 2;
            else
                _length = 1;

            _buffer[0] = (byte)(_value & 0xFF);

            if (_length > 1)
                _buffer[1] = (byte)((_value & 0xFF00) >> 8);

            if (_length > 2)
            {
                _buffer[2] = (byte)((_value & 0xFF0000) >> 16);
                _buffer[3] = (byte)((_value & 0xFF000000) >> 24);
            }

            return _length;
        }

        private protected int floatValueToBuffer(float _fpVal, ref byte[] _buffer)
        {
            // BitConverter returns a new 4-byte array in the machine's byte order and the caller's
            // reference is replaced with it, so the buffer passed in does not need to be sized.
            _buffer = BitConverter.GetBytes(_fpVal);

            return 4;
        }

        // heavily optimised calculation
        public static byte Crc8(byte inCrc, byte inData)  // Dallas semiconductor algorithm
        {
            int i;
            ushort data;

            ushort crcPoly = 0x8380;

            data = (ushort)(inCrc ^ inData);
            data <<= 8;
            for (i = 0; i < 8; i++)
            {
                if ((data & 0x8000) != 0)
                    data ^= crcPoly;
                data <<= 1;
            }
            return (byte)(data >> 8);
        }

        /// <summary>
        /// Status as display strings with a chosen number of decimals (0 to 3) for each value. Any
        /// other count falls back to 2. On failure all four strings are empty.
        /// </summary>
        public bool getStatusText(out string flowText, out string volText, out string volNRText, out string errorText, int flowTextDec, int volTextDec, int volNRTextDec)
        {
            statusData status = new statusData();
            errorEnum callStatus;
            string flowFormat;
            string volFormat;
            string volNRFormat;

            switch (flowTextDec)
            {
                case 0:
                    flowFormat = "0";
                    break;
                case 1:
                    flowFormat = "0.0";
                    break;
                case 2:
                    flowFormat = "0.00";
                    break;
                case 3:
                    flowFormat = "0.000";
                    break;
                default:
                    flowFormat = "0.00";
                    flowTextDec = 2;
                    break;
            }
            switch (volTextDec)
            {
                case 0:
                    volFormat = "0";
                    break;
                case 1:
                    volFormat = "0.0";
                    break;
                case 2:
                    volFormat = "0.00";
                    break;
                case 3:
                    volFormat = "0.000";
                    break;
                default:
                    volFormat = "0.00";
                    volTextDec = 2;
                    break;
            }
            switch (volNRTextDec)
            {
                case 0:
                    volNRFormat = "0";
                    break;
                case 1:
                    volNRFormat = "0.0";
                    break;
                case 2:
                    volNRFormat = "0.00";
                    break;
                case 3:
                    volNRFormat = "0.000";
                    break;
                default:
                    volNRFormat = "0.00";
                    volNRTextDec = 2;
                    break;
            }
            if (GetStatus(out status, out callStatus))
            {
                // For zero decimals the value is floored instead of rounded by the format: 12.7
                // shows as "12", not "13", and −1.5 shows as "−2", because 10^0 is 1 and the
                // expression reduces to Math.Floor.
                if(flowTextDec == 0) status.flowRate = (float)Math.Floor(status.flowRate * (float)Math.Pow(10, flowTextDec)) / (float)Math.Pow(10, flowTextDec); 
                if(volTextDec == 0) status.volume = (float)Math.Floor(status.volume * (float)Math.Pow(10, volTextDec)) / (float)Math.Pow(10, volTextDec);
                if(volNRTextDec == 0) status.volumeNR = (float)Math.Floor(status.volumeNR * (float)Math.Pow(10, volNRTextDec)) / (float)Math.Pow(10, volNRTextDec);

                flowText = status.flowRate.ToString(flowFormat) + " " + volUnit_string[(int)status.volUnits] + timeUnit_string[(int)status.timeUnits];
                volText = status.volume.ToString(volFormat) + " " + volUnit_string[(int)status.volUnits];
                volNRText = status.volumeNR.ToString(volNRFormat) + " " + volUnit_string[(int)status.volUnits];
                if (status.errorFlags == 0)
                    errorText = error_flag_string[0];
                else
                {
                    // Each set flag bit adds its message followed by CRLF, so two set bits give
                    // two lines.
                    errorText = "";
                    if ((status.errorFlags & 0x01) > 0)
                        errorText += error_flag_string[1] + "\r\n";
                    if ((status.errorFlags & 0x02) > 0)
                        errorText += error_flag_string[2] + "\r\n";
                }
                return true;
            }
            else
            {
                flowText = "";
                volText = "";
                volNRText = "";
                errorText = "";
                return false;
            }
        }

        /// <summary>
        /// Same output as the other overload, but every value is shown with three decimals and
        /// rounded by the format string.
        /// </summary>
        public bool getStatusText(out string flowText, out string volText, out string volNRText, out string errorText)
        {
            statusData status = new statusData();
            errorEnum callStatus;

            if (GetStatus(out status, out callStatus))
            {
                flowText = status.flowRate.ToString("0.000") + " " + volUnit_string[(int)status.volUnits] + timeUnit_string[(int)status.timeUnits];
                volText = status.volume.ToString("0.000") + " " + volUnit_string[(int)status.volUnits];
                volNRText = status.volumeNR.ToString("0.000") + " " + volUnit_string[(int)status.volUnits];
                if (status.errorFlags == 0)
                    errorText = error_flag_string[0];
                else
                {
                    errorText = "";
                    if ((status.errorFlags & 0x01) > 0)
                        errorText += error_flag_string[1] + "\r\n";
                    if ((status.errorFlags & 0x02) > 0)
                        errorText += error_flag_string[2] + "\r\n";
                }
                return true;
            }
            else
            {
                flowText = "";
                volText = "";
                volNRText = "";
                errorText = "";
                return false;
            }
        }
        
        /// <summary>
        /// Reply layout: bytes 0–3 error flags, 4–7 flow rate, 8–11 total volume, 12–15 volume NR,
        /// 16 volume unit, 17 time unit. The reply therefore needs at least 18 data bytes. On
        /// failure _status carries the reply's error code.
        /// </summary>
        public bool GetStatus(out statusData _data, out errorEnum _status)
        {
            _data = new statusData();
            byte[] localBuffer = new byte[4];
            binaryReply returnStatus = new binaryReply();

            if ((SendCommand(command.getStatus, null, DEFAULT_TIMEOUT, ref returnStatus)) == false || returnStatus.isError == true)
            {
                _status = returnStatus.errorCode;
                return false;
            }

            // After a successful send syncReply is the same object as returnStatus, so reading
            // either gives the same bytes.
            _data.errorFlags = (uint)syncReply.int32_t_from(syncReply.data);
            Array.Copy(syncReply.data, 4, localBuffer, 0, 4);
            _data.flowRate = syncReply.float_t_from(localBuffer);
            Array.Copy(syncReply.data, 8, localBuffer, 0, 4);
            _data.volume = syncReply.float_t_from(localBuffer);
            Array.Copy(syncReply.data, 12, localBuffer, 0, 4);
            _data.volumeNR = syncReply.float_t_from(localBuffer);
            _data.volUnits = (volUnit_t)syncReply.data[16];
            _data.timeUnits = (timeUnit_t)syncReply.data[17];
            _status = errorEnum.ERR_NONE;

            return true;
        }

        /// <summary>
        /// Reads a single status byte; on failure the output is 0.
        /// </summary>
        public bool getMeterStatus(out byte data)
        {
            binaryReply reply = new binaryReply();

            if ((SendCommand(command.getMeterStatus, null, DEFAULT_TIMEOUT, ref reply) == false) || reply.isError == true)
            {
                data = 0x00;
                return false;
            }

            data = reply.uint8_t_from(reply.data);
            return true;
        }

        /// <summary>
        /// Reads a single self-test result byte; on failure the output is 0.
        /// </summary>
        public bool getSelfTestResults(out byte data)
        {
            binaryReply reply = new binaryReply();

            if ((SendCommand(command.getSelfTestResults, null, DEFAULT_TIMEOUT, ref reply) == false) || reply.isError == true)
            {
                data = 0x00;
                return false;
            }

            data = reply.uint8_t_from(reply.data);
            return true;
        }

        /// <summary>
        /// Reply layout: bytes 0–3 input frequency and 4–7 battery voltage, each a 4-byte float.
        /// </summary>
        public bool getDebugData(out debugData _data, out errorEnum _status)
        {
            _data = new debugData();
            binaryReply returnStatus = new binaryReply();

            if ((SendCommand(command.getDebugData, null, DEFAULT_TIMEOUT, ref returnStatus) == false) || returnStatus.isError == true)
            {
                _status = returnStatus.errorCode;
                return false;
            }

            byte[] localBuffer = new byte[4];
            Array.Copy(syncReply.data, 0, localBuffer, 0, 4);
            _data.inputFreq = syncReply.float_t_from(localBuffer);
            Array.Copy(syncReply.data, 4, localBuffer, 0, 4);
            _data.battVoltage = syncReply.float_t_from(localBuffer);
            _status = errorEnum.ERR_NONE;

            return true;
        }

        /// <summary>
        /// The config ID is sent through the integer overload, so any ID up to 255 travels as one
        /// byte. On failure _value is left as the caller passed it.
        /// </summary>
        public bool readConfig(configID _id, ref float _value)
        {
            binaryReply returnStatus = new binaryReply();

            if ((SendCommand(command.readConfig, (int)_id, DEFAULT_TIMEOUT, ref returnStatus) == false) || returnStatus.isError == true)
                return false;

            _value = returnStatus.getFPValueFromBuffer();
            return true;
        }

        /// <summary>
        /// Payload is the config ID byte followed by the four float bytes, five in all.
        /// </summary>
        public bool writeConfig(KeyValuePair<configID, float> _config)
        {
            binaryReply returnStatus = new binaryReply();
            byte[] tempCommand = new byte[5];

            byte[] tempValue = new byte[4];
            int tempLength;

            tempCommand[0] = (byte)_config.Key;

            tempLength = floatValueToBuffer(_config.Value, ref tempValue);
            for (int x = 0; x < tempLength; x++)
                tempCommand[x + 1] = tempValue[x];

            tempLength++;

            if ((SendCommand(command.writeConfig, tempCommand, tempLength, DEFAULT_TIMEOUT, ref returnStatus) == false) || returnStatus.isError == true)
            {
                // A reply with ERR_PARAM still counts as success, so configDownloadAll goes on
                // past such entries instead of stopping.
                if(returnStatus.errorCode != errorEnum.ERR_PARAM)
                    return false;
            }
            return true;
        }

        public bool saveConfig()
        {
            binaryReply returnStatus = new binaryReply();
            // These commands require the reply's isOK flag, whereas the reading commands only
            // check that isError is not set.
            if ((SendCommand(command.saveConfig, null, DEFAULT_TIMEOUT, ref returnStatus) == false) || returnStatus.isOK == false)
                return false;

            return true;
        }

        public bool copyUserConfigToFactory()
        {
            binaryReply returnStatus = new binaryReply();

            if ((SendCommand(command.copyUserToFac, null, DEFAULT_TIMEOUT, ref returnStatus) == false) || returnStatus.isOK == false)
                return false;

            return true;
        }

        public bool copyFacConfigToUser()
        {
            binaryReply returnStatus = new binaryReply();

            if ((SendCommand(command.copyFacToUser, null, DEFAULT_TIMEOUT, ref returnStatus) == false) || returnStatus.isOK == false)
                return false;

            return true;
        }

        public bool reset()
        {
            binaryReply returnStatus = new binaryReply();

            if ((SendCommand(command.reset, null, DEFAULT_TIMEOUT, ref returnStatus) == false) || returnStatus.isOK == false)
                return false;
            return true;
        }

        /// <summary>
        /// Each data byte becomes one character, and trailing NULs are kept, unlike the serial read
        /// in whoAreYou.
        /// </summary>
        public bool getSerial(out string _serial)
        {
            binaryReply returnStatus = new binaryReply();

            if ((SendCommand(command.getSerialNo, null, DEFAULT_TIMEOUT, ref returnStatus) == false) || returnStatus.isError == true)
            {
                _serial = null;
                return false;
            }

            char[] tempChar = new char[returnStatus.data.Length];
            for (int i = 0; i < returnStatus.data.Length; i++)
            {
                tempChar[i] = (char)returnStatus.data[i];
            }
            _serial = new string(tempChar, 0, tempChar.Length);
            return true;
        }

        public bool writeSerial(string _serial)
        {
            binaryReply returnStatus = new binaryReply();
            // Each character is cut to its low byte, so only characters below 256 survive intact.
            byte[] buffer = new byte[_serial.Length];

            for (int i = 0; i < _serial.Length; i++)
            {
                buffer[i] = (byte)_serial[i];
            }

            if ((SendCommand(command.setSerialNo, buffer, buffer.Length, DEFAULT_TIMEOUT, ref returnStatus) == false) || returnStatus.isOK == false)
                return false;
            return true;
        }

        /// <summary>
        /// Reply layout: byte 0 model code, byte 1 version in tenths, the rest the serial number.
        /// NULs are trimmed from both ends of the serial, and the model name is looked up in
        /// modelStrings by the model code.
        /// </summary>
        public bool whoAreYou(out whoAreYouData _data)
        {
            _data = new whoAreYouData();
            binaryReply returnStatus = new binaryReply();
            if ((SendCommand(command.whoAreYou, null, DEFAULT_TIMEOUT, ref returnStatus) == false) || returnStatus.isError == true)
                return false;

            _data.model = (model_t)returnStatus.data[0];
            _data.version = returnStatus.data[1];

            char[] tempChar = new char[returnStatus.data.Length - 2];
            for (int i = 0; i < returnStatus.data.Length - 2; i++)
            {
                tempChar[i] = (char)returnStatus.data[2 + i];
            }
            _data.serial = new string(tempChar, 0, tempChar.Length);
            _data.serial = _data.serial.Trim('\0');

            _data.modelName = modelStrings[(int)_data.model];

            return true;
        }

        /// <summary>
        /// Returns four zero bytes when the command fails.
        /// </summary>
        public bool getPinNo(out byte[] _pin)
        {
            _pin = new byte[4];
            _pin[0] = 0;
            _pin[1] = 0;
            _pin[2] = 0;
            _pin[3] = 0;

            binaryReply returnStatus = new binaryReply();
            if ((SendCommand(command.getPinNo, null, DEFAULT_TIMEOUT, ref returnStatus) == false) || returnStatus.isError == true)
                return false;

            _pin[0] = returnStatus.data[0];
            _pin[1] = returnStatus.data[1];
            _pin[2] = returnStatus.data[2];
            _pin[3] = returnStatus.data[3];
            return true;
        }

        /// <summary>
        /// The PIN must encode to exactly four ASCII bytes, such as "1234"; ASCII encoding turns
        /// characters outside that range into '?'.
        /// </summary>
        public bool PINunlock(string _pin)
        {
            byte[] buffer = Encoding.ASCII.GetBytes(_pin);

            if (buffer.Length != 4)
                return false;

            binaryReply returnStatus = new binaryReply();
            if ((SendCommand(command.PINunlock, buffer, 4, DEFAULT_TIMEOUT, ref returnStatus) == false) || returnStatus.isError == true)
                return false;
            return true;
        }

        /// <summary>
        /// Same four-byte ASCII rule as PINunlock, with the new PIN sent in the same way.
        /// </summary>
        public bool PINset(string _pin)
        {
            byte[] buffer = Encoding.ASCII.GetBytes(_pin);

            if (buffer.Length != 4)
                return false;

            binaryReply returnStatus = new binaryReply();
            if ((SendCommand(command.setPIN, buffer, 4, DEFAULT_TIMEOUT, ref returnStatus) == false) || returnStatus.isError == true)
                return false;
            return true;
        }

        public bool resetVolume()
        {
            // The total volume command is sent with a one-byte payload of zero.
            byte[] localData = new byte[1];
            localData[0] = 0x00;

            binaryReply returnStatus = new binaryReply();
            if ((SendCommand(command.setVolume, localData, 1, DEFAULT_TIMEOUT, ref returnStatus) == false) || returnStatus.isError == true)
                return false;
            return true;
        }

        public bool resetNRVolume()
        {
            // Same one-byte zero payload as resetVolume, sent with the NR volume command.
            byte[] localData = new byte[1];
            localData[0] = 0x00;

            binaryReply returnStatus = new binaryReply();
            if ((SendCommand(command.setVolumeNR, localData, 1, DEFAULT_TIMEOUT, ref returnStatus) == false) || returnStatus.isError == true)
                return false;
            return true;
        }

        /// <summary>
        /// Returns the first four data bytes as a float, or 0 on failure.
        /// </summary>
        public bool getNRVolumeInLiters(out float volume)
        {
            byte[] localBuffer = new byte[4];
            localBuffer[0] = 0x00;
            localBuffer[1] = 0x00;
            localBuffer[2] = 0x00;
            localBuffer[3] = 0x00;

            binaryReply returnStatus = new binaryReply();
            if ((SendCommand(command.getNRTotal, null, DEFAULT_TIMEOUT, ref returnStatus) == false) || returnStatus.isError == true)
            {
                volume = 0;
                return false;
            }

            localBuffer[0] = returnStatus.data[0];
            localBuffer[1] = returnStatus.data[1];
            localBuffer[2] = returnStatus.data[2];
            localBuffer[3] = returnStatus.data[3];

            volume = returnStatus.float_t_from(localBuffer);
            return true;
        }

        public bool resetNRTotal()
        {
            binaryReply returnStatus = new binaryReply();

            // The integer 0 is packed by intValueToBuffer into a one-byte zero payload.
            if ((SendCommand(command.resetNRTotal, 0x00, DEFAULT_TIMEOUT, ref returnStatus) == false) || returnStatus.isError == true)
                return false;

            else
                return true;
        }

        public bool resetPIN()
        {
            binaryReply returnStatus = new binaryReply();

            if ((SendCommand(command.resetPIN, 0x00, DEFAULT_TIMEOUT, ref returnStatus) == false) || returnStatus.isError == true)
                return false;

            else
                return true;
        }

        public bool setOutputTest(bool _enable)
        {
            byte[] localData = new byte[1];
            // One payload byte: 1 turns the output test on and 0 turns it off.
            localData[0] = (_enable == true) ? (byte)0x01 : (byte)0x00;
            binaryReply returnStatus = new binaryReply();

            if ((SendCommand(command.setOutTest, localData, 1, DEFAULT_TIMEOUT, ref returnStatus) == false) || returnStatus.isError == true)
                return false;

            return true;
        }

        #endregion

        #region 4-20 specific command
        public bool cal420Set4mAOut()
        {
            binaryReply returnStatus = new binaryReply();

            // Sent with a one-byte zero payload through the integer overload.
            if ((SendCommand(command.calSet4mAOut, 0x00, DEFAULT_TIMEOUT, ref returnStatus) == false) || returnStatus.isError == true)
                return false;

            return true;
        }

        public bool cal420Set4mAOffset(float offset)
        {
            binaryReply returnStatus = new binaryReply();
            byte[] tempCommand = new byte[5];

            byte[] tempValue = new byte[4];
            int tempLength;

            // The offset is scaled by 1000 before sending, so 0.05 goes out as 50. It is then
            // written as an ordinary config value, but unlike writeConfig an ERR_PARAM reply
            // counts as failure.
            offset *= 1e3f;

            tempCommand[0] = (byte)configID.cfg420uAOffset4mA;

            tempLength = floatValueToBuffer(offset, ref tempValue);
            for (int x = 0; x < tempLength; x++)
                tempCommand[x + 1] = tempValue[x];

            tempLength++;

            if ((SendCommand(command.writeConfig, tempCommand, tempLength, DEFAULT_TIMEOUT, ref returnStatus) == false) || returnStatus.isError == true)
            {
                return false;
            }
            return true;
    	}

        public bool cal420Set20mAOut()
        {
            binaryReply returnStatus = new binaryReply();

            // Sent with a one-byte zero payload, like the 4 mA command.
            if ((SendCommand(command.calSet20mAOut, 0x00, DEFAULT_TIMEOUT, ref returnStatus) == false) || returnStatus.isError == true)
                return false;

            return true;
        }

        public bool cal420Set20mAOffset(float offset)
        {
            binaryReply returnStatus = new binaryReply();
            byte[] tempCommand = new byte[5];

            byte[] tempValue = new byte[4];
            int tempLength;

            // Same ×1000 scaling and write path as the 4 mA offset, using the 20 mA config ID.
            offset *= 1e3f;

            tempCommand[0] = (byte)configID.cfg420uAOffset20mA;

            tempLength = floatValueToBuffer(offset, ref tempValue);
            for (int x = 0; x < tempLength; x++)
                tempCommand[x + 1] = tempValue[x];

            tempLength++;

            if ((SendCommand(command.writeConfig, tempCommand, tempLength, DEFAULT_TIMEOUT, ref returnStatus) == false) || returnStatus.isError == true)
            {
                return false;
            }
            return true;
        }

        public bool connect420Loop()
        {
            binaryReply returnStatus = new binaryReply();

            // Sent with a one-byte zero payload; as with the other commands, success needs the
            // reply to carry no error flag.
            if ((SendCommand(command.connect420Loop, 0x00, DEFAULT_TIMEOUT, ref returnStatus) == false) || returnStatus.isError == true)
                return false;

            return true;
        }

        #endregion

        #region xml config commands

        /// <summary>
        /// Probes every byte value from 0 to 254 (the loop stops before 255, so the byte counter
        /// cannot wrap). Only IDs defined in configID are read, and failed reads are skipped
        /// silently. The result is false with null only when no read succeeded.
        /// </summary>
        public bool configUploadAll(out Dictionary<configID, float> _config)
        {
            float data = 0;
            byte i;
            Dictionary<configID, float> _tempconfig = new Dictionary<configID, float>();

            for (i = 0x00; i < 0xFF; i++)
            {
                if (Enum.IsDefined(typeof(configID), (configID)i))
                    if (readConfig((configID)i, ref data) == true)
                        _tempconfig.Add((configID)i, data);
            }

            if (_tempconfig.Count == 0)
            {
                _config = null;
                return false;
            }

            _config = _tempconfig;
            return true;
        }

        public bool configDownloadAll(Dictionary<configID, float> _config, bool _reset)
        {
            foreach (KeyValuePair<configID, float> _thisItem in _config)
            {
                // Keys not defined in configID are skipped. The first write that fails stops the
                // loop before anything is saved.
                if (Enum.IsDefined(typeof(configID), _thisItem.Key))
                    if (writeConfig(_thisItem) != true)
                        return false;
            }

            // True only when every write was accepted and the meter saved them; the reset's result
            // is ignored.
            if (!saveConfig())
                return false;

            if (_reset)
                reset();

            return true;
        }
        #endregion
    }
}
