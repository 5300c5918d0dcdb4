/*
 * Decodes reply packets from a flow meter and keeps meter configuration in text files. binaryReply
 * takes one received byte at a time through receiveByte. That state machine walks the 0xB4 header,
 * status, command, length, data and CRC bytes, then sets received and leaves errorCode, command,
 * data and value for the caller, who can decode data with the helpers. binConfigFile reads a
 * [CONFIG] section of hex-ID, name, value lines into a configID-to-float dictionary, fills gaps
 * from a reference set, and writes the same format back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Globalization;
using System.Text.RegularExpressions;

namespace evaBinaryComms {
    // Works by parsing messages from the meter byte by bye. When a full packet is received - received will be true
    // THREADING - only handles one reply at a time.

    public class binaryReply {
        // Flags for reporting in incoming packet
        public bool received;
        /// <summary>
        /// Both flags look only at errorCode, so a CRC mismatch found by receiveByte shows here as
        /// isError with ERR_CHKSUM.
        /// </summary>
        public bool isOK { get { return errorCode == errorEnum.ERR_NONE; } }
        public bool isError { get { return errorCode != errorEnum.ERR_NONE; } }

        // Buffer to collected data and array placeholder
        private byte[] reply;
        /// <summary>
        /// Reset to 0 whenever a byte arrives in the waiting state, so reply[0] always holds the
        /// candidate header.
        /// </summary>
        private int replyidx;    // index into the above for incoming data 

        // Integer value converted from the response data
        public int value;

        // To be filled when data comes in from the buffer    
        private byte header;
        public byte address;    // Not handled
        public errorEnum errorCode;
        public byte command;
        /// <summary>
        /// Holds the announced length until data starts, then serves as the fill count. Once the
        /// packet is complete it equals data.Length again, which the CRC loop relies on.
        /// </summary>
        public byte dataLength;   // Length of the data area - second possible loop
        public byte[] data;
        private byte crc;

        /// <summary>
        /// Time of the last byte, so receiveByte can spot a gap of more than 500 ms.
        /// </summary>
        private DateTime activityTime;
        private enum receiverState {
            waiting,        // Waiting for header = 0xb4
            getAddress,     // Not handled
            getStatus,      // status/error code
            getCommand,     // Sets up the response command
            getDataLength,  // Length of the data array to follow
            getData,        // next_n = n => when received N bytes
            getCRC          // CRC check digit

        };

        receiverState state;

        /// <summary>
        /// received is set false only here, so a caller reusing one instance for the next reply
        /// must clear it itself.
        /// </summary>
        public binaryReply () {
            // Header, status, command and length bytes, up to 255 data bytes, then the CRC
            reply = new byte[4 + byte.MaxValue + 1];
            activityTime = DateTime.Now;
            replyidx = 0;
            received = false;
            state = receiverState.waiting;
            errorCode = errorEnum.ERR_NONE;
            value = 0;
        }

        /// <summary>
        /// Example: bytes B4 00 47 02 34 12 then a CRC. B4 moves to getStatus, 00 gives ERR_NONE
        /// and 47 is the command. 02 allocates two data bytes, which 34 and 12 fill, setting value
        /// to 0x1234 (4660). The last byte is then compared with the CRC of the six bytes before
        /// it.
        /// </summary>
        public void receiveByte (byte _data) {
            TimeSpan ts = DateTime.Now - activityTime;

            // After more than 500 ms of silence, a 0xB4 restarts a packet even if the previous one
            // was unfinished; any other byte after the gap goes to the current state.
            if (ts.TotalMilliseconds > 500) {
                // new sequence starting, if 1st char is header
                if (_data == 0xb4) state  = receiverState.waiting;  
            }
            activityTime = DateTime.Now;

            if (state == receiverState.waiting) {
                replyidx = 0;
            }

            // Every byte is kept in reply so the CRC can be recomputed over the raw bytes.
            reply[replyidx++] = _data;

            switch (state) {
                default:
                    break;
                case receiverState.waiting:
                    header = _data;
                    // Any other byte leaves the state at waiting and is overwritten by the next
                    // one.
                    if (header == 0xb4) {
                        state = receiverState.getStatus;
                    }
                    break;
                case receiverState.getStatus:
                    errorCode = (errorEnum)_data;
                    state = receiverState.getCommand;
                    break;
                case receiverState.getCommand:
                    command = _data;
                    state = receiverState.getDataLength;
                    break;
                case receiverState.getDataLength:
                    dataLength = _data;
                    // With zero length, data is not replaced and still holds the previous packet's
                    // bytes.
                    if (dataLength == 0) {
                        state = receiverState.getCRC;
                    } else {
                        data = new byte[dataLength];
                        state = receiverState.getData;
                        // From here the announced length lives on only as data.Length.
                        dataLength = 0;
                    }
                    break;
                case receiverState.getAddress:
                    break;
                case receiverState.getData:
                    data[dataLength++] = _data;
                    // Only 1-, 2- and 4-byte payloads update value; other lengths leave it as
                    // before.
                    if (dataLength == data.Length) {
                        // Transform bytes to an integer for logging
                        if (dataLength == 1) value = uint8_t_from(data);
                        if (dataLength == 2) value = uint16_t_from(data);
                        else if (dataLength == 4) value = int32_t_from(data);

                        state = receiverState.getCRC;
                    }
                    break;
                case receiverState.getCRC:
                    crc = _data;
                    byte crc2 = 0;
                    // Covers reply[0] up to reply[3 + dataLength], from header to the last data
                    // byte, folded through FloMeterComms.Crc8 starting from 0.
                    for (int i = 0; i < 4 + dataLength; i++) {
                        crc2 = FloMeterComms.Crc8(crc2,reply[i]);
                    }

                    // Report errors only at this point
                    if (crc != crc2) {
                        // A checksum mismatch replaces whatever status the meter sent.
                        errorCode = errorEnum.ERR_CHKSUM;
                    }

                    // The next byte arrives in waiting and resets replyidx.
                    state = receiverState.waiting;
                    received = true;
                    break;
            };
        }

        // Type conversions  
        public byte uint8_t_from (byte[] _buffer) {
            byte result;

            result = _buffer[0];

            return result;
        }

        /// <summary>
        /// Low byte first, so {0x34, 0x12} gives 0x1234.
        /// </summary>
        public ushort uint16_t_from (byte[] _buffer) {
            ushort result;

            result = (ushort)(_buffer[1] << 8 | _buffer[0]);

            return result;
        }

        /// <summary>
        /// Low byte first and signed, so a top byte of 0x80 or above gives a negative result.
        /// </summary>
        public Int32 int32_t_from (byte[] _buffer) {
            Int32 result;

            result = (_buffer[3] << 24 | _buffer[2] << 16 | _buffer[1] << 8 | _buffer[0]);

            return result;
        }

        /// <summary>
        /// Reads four bytes in the machine's byte order, then rounds to 6 decimals. A float stored
        /// as 1.2000000476 therefore reads back as 1.2.
        /// </summary>
        public float float_t_from (byte[] _buffer) {
            return (float)Math.Round(BitConverter.ToSingle(_buffer, 0), binCommsGlobals.gFloatingPointPrecision);
        }

        public int getValueFromBuffer () {
            return getValueFromBuffer(data);
        }

        /// <summary>
        /// Chosen by length: 1 or 2 bytes unsigned, 4 bytes signed, any other length 0.
        /// </summary>
        public int getValueFromBuffer (byte[] _buffer) {
            int result = 0;

            if (_buffer.Length == 1) {
                result = uint8_t_from(_buffer);
            } else if (_buffer.Length == 2) {
                result = uint16_t_from(_buffer);
            } else if (_buffer.Length == 4) {
                result = int32_t_from(_buffer);
            }

            return result;
        }

        public float getFPValueFromBuffer () {
            return getFPValueFromBuffer(data);
        }

        /// <summary>
        /// Only a 4-byte buffer is read as a float; other lengths return 0.
        /// </summary>
        public float getFPValueFromBuffer (byte[] _buffer) {
            float result = 0;

            if (_buffer.Length == 4) {
                result = float_t_from(_buffer);
            }

            return result;
        }
    };

    public class binConfigFile {

        public binConfigFile () {
        }

        /// <summary>
        /// The reader joins lines with '\r', so splitting on it recovers them.
        /// </summary>
        private static char[] delim = new char[] { '\r' };

        /// <summary>
        /// Returns true with a new dictionary when at least one entry remains after the merge. With
        /// no file, no [CONFIG] heading or nothing usable, _config is null and the result is false.
        /// </summary>
        public bool ReadConfigFile (string _fileName, out Dictionary<configID,float> _config, System.Collections.ObjectModel.ReadOnlyDictionary<configID,float> reference) {
            String configText = "";
            _config = null;

            // Test to see if filename exists
            if (_fileName == null || !File.Exists(_fileName)) {
                return false;
            }

            StreamReader rdr = File.OpenText(_fileName);
            while (!rdr.EndOfStream) {
                // ReadLine strips line endings, so each line ends in exactly one '\r' whatever the
                // file used.
                configText += rdr.ReadLine() + "\r";
            }
            rdr.Close();

            // Test for presence of '[CONFIG]' heading and isolate body to either '[' or EOF
            int start = configText.IndexOf("[CONFIG]");
            int end;

            if (start != -1) {
                start   = configText.IndexOf("]", start) + 1;
                // With '[CONFIG]\rA\r[END LIST]\r', start is 8, the next '[' is at 11 and end is
                // 10. Substring(8, 2) then gives '\rA', which splits to the single line 'A'.
                end     = configText.IndexOf("[", start) - 1;
                // With no later '[', end is -2 and becomes the last index, so the body runs to the
                // end minus the final '\r'.
                if (end < 0 ) {
                    end = configText.Length - 1;
                }
            } else {
                return false;
            }

            // Dropping empty entries removes blank lines.
            String[] lines = configText.Substring(start, end - start).Split(delim, StringSplitOptions.RemoveEmptyEntries);

            Dictionary<configID,float> tempDict = new Dictionary<configID,float>();

            // Example text '99, cfgBLightAuto, 1 '  one to load
            // Example text '{num}, {name}, {val}

            Regex rgx   = new Regex (@"[\s]*                 " +
                                     @"  (?<Num>[a-fA-F0-9]+)  " +
                               @"  [\s,]+ (?<Name>\w+) "+
                               @"  [\s,]+ (?<Val>[-+.\d]+)  .*",
                                     RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);
            Match next;

            for (int i = 0; i< lines.Length; i++) {
                // The name must be a word but is never looked up: the key comes from the hex
                // number alone. So '99, cfgBLightAuto, 1' stores 1 under 0x99, which is
                // cfgBatchFreq10.
                next = rgx.Match(lines[i]);
                byte id;
                float val;

                if (next.Success) {
                    // IDs above FF fail to parse and their lines are skipped. Values use the
                    // invariant culture, so '.' is the decimal point. Hex IDs with no configID
                    // name are still stored.
                    if (Byte.TryParse(next.Result("${Num}"),NumberStyles.HexNumber,CultureInfo.InvariantCulture, out id) &&
                    Single.TryParse(next.Result("${Val}"), NumberStyles.Float, CultureInfo.InvariantCulture, out val)) {
                        // For duplicate IDs the first line wins.
                        if (!tempDict.ContainsKey((configID)id)) {
                            // Add to the dictionary if not already there.
                            tempDict.Add((configID)id, val);
                        }
                    }
                }
            }
            if (reference != null) {
                // Adds each reference entry missing from the file, so a partial file still gives a
                // full set while file values take precedence.
                UpdateConfigList(ref tempDict, reference);
            }

            if (tempDict.Count > 0) {
                _config = new Dictionary<configID,float>(tempDict);
                return true;
            } else {
                _config = null;
                return false;
            }

        }

        /// <summary>
        /// Returns 1 if any reference entry was added. Otherwise it returns 2 if the items already
        /// outnumbered the reference, or 0.
        /// </summary>
        private int UpdateConfigList (ref Dictionary<configID,float> itemDict, System.Collections.ObjectModel.ReadOnlyDictionary<configID,float> refDict) {
            int result = 0;

            if (itemDict.Count > refDict.Count) {
                result = 2;
            }
            foreach (KeyValuePair<configID,float>keyvalue in refDict) {
                if (!itemDict.ContainsKey(keyvalue.Key)) {
                    itemDict.Add(keyvalue.Key, keyvalue.Value);
                    result = 1;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns false for an empty name, null or empty items, or any exception while writing, a
        /// null name included.
        /// </summary>
        public bool WriteConfigFile (string _fileName, Dictionary<configID,float> _configItems) {
            String configLine;

            if (_fileName == "" | _configItems == null || _configItems.Count == 0) {
                return false;
            }

            try {
                StreamWriter wt = new StreamWriter(_fileName, false);

                // Write header and items
                wt.WriteLine("[CONFIG]");

                foreach (KeyValuePair<configID,float> item in _configItems) {
                    // Example: cfgBLightAuto with value 1 writes '02, cfgBLightAuto, 1', which
                    // ReadConfigFile parses back under the same ID.
                    configLine = ((int)item.Key).ToString("X2") + ", " + Enum.GetName(typeof(configID), item.Key) + ", " + item.Value.ToString(CultureInfo.InvariantCulture);
                    wt.WriteLine(configLine);
                    
                    
                }

                // ReadConfigFile ends the section at this line's '['.
                wt.WriteLine("[END LIST]");              
                wt.Close();

            } catch {
                return false;
            }

            return true;
        }
    }
}
