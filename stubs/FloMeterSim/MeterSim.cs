// Stand-in for the flow meter itself (a device, not to be had here): answers the meter's binary
// protocol on a UDP port of 127.0.0.1, one datagram a frame, as the WinUSB stand-in sends them.
// Run: FloMeterSim.exe <udp port> <model code> <serial>
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using evaBinaryComms;

namespace FloMeterSim
{
    public class MeterSim
    {
        private const float FlowLitresPerSecond = 0.5f;
        private const float PulsesPerLitre = 100f;
        private static readonly float[] unitsPerLitre = { 1f, 0.264172f, 0.001f, 2.20462f, 1f, 0.219969f, 1000f, 1.056688f, 33.814022f, 0.03531466f, 0.0062898f, 1f };
        private static readonly float[] secondsPerTimeBase = { 1f, 60f, 3600f, 86400f };

        private readonly UdpClient socket;
        private readonly byte model;
        private string serial;
        private readonly Dictionary<configID, float> config = new Dictionary<configID, float>();
        private Dictionary<configID, float> savedConfig, factoryConfig;
        private readonly byte[] pin = new byte[4];
        private float volumeLitres, totalLitres;
        private DateTime lastUpdate = DateTime.Now;
        private bool loopConnected, outputTest;

        public int Port { get; }

        public MeterSim(int port, byte model, string serial)
        {
            this.model = model;
            this.serial = serial;
            foreach (configID id in Enum.GetValues(typeof(configID)))
            {
                if (id < configID.cfg4mASetpoint || model == (byte)model_t.modelOM420)
                    config[id] = 0;
            }
            config[configID.cfgModel] = model;
            config[configID.cfgBLightAuto] = 1;
            config[configID.cfgNoInputs] = 1;
            config[configID.cfgSensorType] = 1;
            config[configID.cfgTimeBase] = (float)timeUnit_t.perMin;
            config[configID.cfgDecTotal] = 1;
            config[configID.cfgDecAccum] = 2;
            config[configID.cfgDecRate] = 2;
            config[configID.cfgOutScale] = 3;
            if (model == (byte)model_t.modelOM420)
            {
                config[configID.cfg4mASetpoint] = 0;
                config[configID.cfg20mASetpoint] = 100;
            }
            savedConfig = new Dictionary<configID, float>(config);
            factoryConfig = new Dictionary<configID, float>(config);

            socket = new UdpClient(new IPEndPoint(IPAddress.Loopback, port));
            Port = ((IPEndPoint)socket.Client.LocalEndPoint).Port;
        }

        public void Start()
        {
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            socket.Close();
        }

        private void Serve()
        {
            while (true)
            {
                IPEndPoint sender = null;
                byte[] frame;
                try
                {
                    frame = socket.Receive(ref sender);
                }
                catch (SocketException)
                {
                    continue; // the last peer went away
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                byte[] reply = Answer(frame);
                if (reply != null)
                    socket.Send(reply, reply.Length, sender);
            }
        }

        /// <summary>
        /// Checks one command frame (B4 FF cmd len data crc) and builds its reply frame
        /// (B4 status cmd len data crc); a frame that is not one gets no reply.
        /// </summary>
        private byte[] Answer(byte[] frame)
        {
            if (frame.Length < 5 || frame[0] != 0xB4 || frame[3] != frame.Length - 5)
                return null;
            byte crc = 0;
            for (int i = 0; i < frame.Length - 1; i++)
                crc = FloMeterComms.Crc8(crc, frame[i]);
            byte cmd = frame[2];
            byte[] data = new byte[frame[3]];
            Array.Copy(frame, 4, data, 0, data.Length);

            byte[] replyData = new byte[0];
            errorEnum status = crc != frame[frame.Length - 1] ? errorEnum.ERR_CHKSUM : Execute((command)cmd, data, out replyData);

            byte[] reply = new byte[5 + replyData.Length];
            reply[0] = 0xB4;
            reply[1] = (byte)status;
            reply[2] = cmd;
            reply[3] = (byte)replyData.Length;
            replyData.CopyTo(reply, 4);
            crc = 0;
            for (int i = 0; i < reply.Length - 1; i++)
                crc = FloMeterComms.Crc8(crc, reply[i]);
            reply[reply.Length - 1] = crc;
            return reply;
        }

        private errorEnum Execute(command cmd, byte[] data, out byte[] reply)
        {
            reply = new byte[0];
            lock (config)
            {
                UpdateVolumes();
                bool transmitter = model == (byte)model_t.modelOM420;
                switch (cmd)
                {
                    case command.getStatus:
                        reply = Status();
                        return errorEnum.ERR_NONE;
                    case command.whoAreYou:
                        reply = new byte[] { model, 12 }.Concat(Encoding.ASCII.GetBytes(serial)).ToArray();
                        return errorEnum.ERR_NONE;
                    case command.reset:
                        Restore(savedConfig);
                        return errorEnum.ERR_NONE;
                    case command.readConfig:
                        if (data.Length != 1 || !config.ContainsKey((configID)data[0]))
                            return errorEnum.ERR_PARAM;
                        reply = BitConverter.GetBytes(config[(configID)data[0]]);
                        return errorEnum.ERR_NONE;
                    case command.writeConfig:
                        if (data.Length != 5)
                            return errorEnum.ERR_LENGTH;
                        configID id = (configID)data[0];
                        if (!config.ContainsKey(id) || id == configID.cfgModel)
                            return errorEnum.ERR_PARAM;
                        config[id] = BitConverter.ToSingle(data, 1);
                        return errorEnum.ERR_NONE;
                    case command.saveConfig:
                        savedConfig = new Dictionary<configID, float>(config);
                        return errorEnum.ERR_NONE;
                    case command.copyUserToFac:
                        factoryConfig = new Dictionary<configID, float>(config);
                        return errorEnum.ERR_NONE;
                    case command.copyFacToUser:
                        Restore(factoryConfig);
                        return errorEnum.ERR_NONE;
                    case command.setSerialNo:
                        serial = Encoding.ASCII.GetString(data);
                        return errorEnum.ERR_NONE;
                    case command.getSerialNo:
                        reply = Encoding.ASCII.GetBytes(serial);
                        return errorEnum.ERR_NONE;
                    case command.getSelfTestResults:
                        reply = new byte[] { 0 };
                        return errorEnum.ERR_NONE;
                    case command.getPinNo:
                        reply = (byte[])pin.Clone();
                        return errorEnum.ERR_NONE;
                    case command.resetPIN:
                        Array.Clear(pin, 0, 4);
                        return errorEnum.ERR_NONE;
                    case command.setPIN:
                    case command.PINunlock:
                        if (data.Length != 4 || data.Any(b => b < '0' || b > '9'))
                            return errorEnum.ERR_PARAM;
                        byte[] digits = data.Select(b => (byte)(b - '0')).ToArray();
                        if (cmd == command.setPIN)
                            digits.CopyTo(pin, 0);
                        return cmd == command.setPIN || digits.SequenceEqual(pin) ? errorEnum.ERR_NONE : errorEnum.ERR_CMD_FAIL;
                    case command.resetNRTotal:
                        totalLitres = 0;
                        return errorEnum.ERR_NONE;
                    case command.getNRTotal:
                        reply = BitConverter.GetBytes(totalLitres);
                        return errorEnum.ERR_NONE;
                    case command.setVolume:
                        volumeLitres = new binaryReply().getValueFromBuffer(data);
                        return errorEnum.ERR_NONE;
                    case command.setVolumeNR:
                        totalLitres = new binaryReply().getValueFromBuffer(data);
                        return errorEnum.ERR_NONE;
                    case command.setOutTest:
                        outputTest = data.Length == 1 && data[0] != 0;
                        return errorEnum.ERR_NONE;
                    case command.getDebugData:
                        reply = BitConverter.GetBytes(outputTest ? 1000f : FlowLitresPerSecond * PulsesPerLitre).Concat(BitConverter.GetBytes(3.3f)).ToArray();
                        return errorEnum.ERR_NONE;
                    case command.calSet4mAOut when transmitter:
                    case command.calSet20mAOut when transmitter:
                        return errorEnum.ERR_NONE;
                    case command.getMeterStatus when transmitter:
                        reply = new byte[] { (byte)(loopConnected ? 0 : 0x02) };
                        return errorEnum.ERR_NONE;
                    case command.connect420Loop when transmitter:
                    case command.disconnect420Loop when transmitter:
                        loopConnected = cmd == command.connect420Loop;
                        return errorEnum.ERR_NONE;
                    default:
                        return errorEnum.ERR_COMMAND;
                }
            }
        }

        private void Restore(Dictionary<configID, float> copy)
        {
            foreach (KeyValuePair<configID, float> item in copy)
                config[item.Key] = item.Value;
        }

        private void UpdateVolumes()
        {
            DateTime now = DateTime.Now;
            float litres = FlowLitresPerSecond * (float)(now - lastUpdate).TotalSeconds;
            lastUpdate = now;
            volumeLitres += litres;
            totalLitres += litres;
        }

        /// <summary>
        /// Error flags, flow, volume and total as floats in the display units, then the unit codes.
        /// Flag 0x01: pulse output (pulses a unit by cfgOutScale) faster than 100 Hz; 0x02: batch limit over 99999.
        /// </summary>
        private byte[] Status()
        {
            int volUnit = (int)config[configID.cfgMassUnitConv];
            int timeBase = (int)config[configID.cfgTimeBase];
            float factor = unitsPerLitre[volUnit];
            float[] scales = { 10, 20, 50, 100, 200, 500, 1000, 2000, 5000, 10000, 20000, 50000, 100000 };
            uint flags = 0;
            if (config[configID.cfgOutMode] == 4 && FlowLitresPerSecond * factor * scales[(int)config[configID.cfgOutScale]] > 100)
                flags |= 0x01;
            if (config[configID.cfgBatchLimit] > 99999)
                flags |= 0x02;
            return BitConverter.GetBytes(flags)
                .Concat(BitConverter.GetBytes(FlowLitresPerSecond * factor * secondsPerTimeBase[timeBase]))
                .Concat(BitConverter.GetBytes(volumeLitres * factor))
                .Concat(BitConverter.GetBytes(totalLitres * factor))
                .Concat(new byte[] { (byte)volUnit, (byte)timeBase }).ToArray();
        }
    }
}
