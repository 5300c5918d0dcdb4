using System;
using System.Linq;

namespace evaBinaryComms
{
    /// <summary>
    /// Selects whether the meter is reached through a serial COM port or through the WinUSB driver.
    /// </summary>
    public enum commType_t { COMPort, WinUSB };

    public static class binCommsGlobals
    {
        // Decimals a received float keeps
        public const int gFloatingPointPrecision = 6;
    }

    /// <summary>
    /// Model codes as reported by the meter; the values are not contiguous, so cast received bytes
    /// here rather than indexing by position.
    /// </summary>
    public enum model_t : int
    {
        modelRT10 = 1,
        modelRT40 = 2,
        modelEB40 = 4,
        modelOM420 = 11
    };

    /// <summary>
    /// Command bytes sent to the meter and echoed back in the command byte of each reply.
    /// </summary>
    public enum command : int {
        getStatus = 0x40,       // Could be used as an echo to 'ping' the device
        whoAreYou = 0x41,       // Returns Model, Serial Number etc.
        reset = 0x42,           // Reset the meter
        
        readConfig = 0x43,      // Read a configuration parameter - use sub-command for configID
        writeConfig = 0x44,     // Write a configuration parameter - use sub-command for configID  
        saveConfig = 0x45,      // Saves the configuration parameters to non-volatile memory

        setSerialNo = 0x46,      // Only to be used at the factory
        getSerialNo = 0x47,
        getUniqueID = 0x48,      // Uses the built in 96-bit unique ID for weak authentication of the device
        getSelfTestResults = 0x49, // Returns flags indicating content of meter memory integrity - do not cover all error cases

        getPinNo = 0x50,     // Gets the PIN number (set by the user with setPIN)
        resetPIN = 0x51,     // resets the PIN
        setPIN = 0x52,       // Sets a PIN number (could be a state flag to indicate meter is locked for remote commands)
        PINunlock = 0x53,    // Unlocks the meter - where a PIN has been set with setPIN

        resetNRTotal = 0x54, // Reset the non Resetable total to 0
        getNRTotal = 0x55,   // Gets the total volume

        setVolume = 0x60,      // Sets the Batch volume
        setVolumeNR = 0x61,    // Sets the ticker (and total) - only when sensor or Analog output are not used. Poss not needed

        // Only applies to the RT that has 2 x user zones
        copyUserToFac = 0x62, // Copies data from the User Zone to Factory Zone - PIN unlock needed
        copyFacToUser = 0x63, // Copies data from the Factory Zone to the User Zone - PIN unlock needed

        
        setOutTest = 0x65, // Test the output pulse - speed + time. Send 0 zero time to stop the output. Requires PIN unlock.

        // Engineering calibration commands
        getDebugData = 0x66, // Returns debug data for comparison - e.g. eval software

        calSet4mAOut = 0x70, // Sets the 4mA offset
        calSet20mAOut = 0x71,// Sets the 20mA offset
    	getMeterStatus = 0x72, // Gets the current Analogue output current and limits to allow 0-100% calibration
    	connect420Loop = 0x73, // Connects the meter and 420 loop
    	disconnect420Loop = 0x74 // Disconnects the meter and 420 loop
    };

    /// <summary>
    /// Status byte carried in every reply. The receiver casts the raw byte straight to this enum,
    /// so a code absent here still arrives as a bare number.
    /// </summary>
    public enum errorEnum : int
    {
        /// <summary>
        /// The meter firmware keeps its own copy of these codes, so both lists must change
        /// together.
        /// </summary>
        ERR_NONE = 0x00,       // IF AN ERROR IS ADDED The binCommsGlobal in the eval software needs updating too.

        ERR_PULSEOUTRES = 0x01,// PULSEOUTRES command formwas not updating 
        ERR_BATCHSIZE   = 0x02,// Badtch size when setting the batch size was wrong 

        ERR_HARDWARE = 0x0d,    // Issue with the hardware

        ERR_COMMAND = 0x14,  // Illegal command requested
        ERR_PARAM = 0x15,    // Parameter does not exist
        ERR_LENGTH = 0x16,   // Data transmitted in the packet was out of bounds
        ERR_TIMEOUT = 0x17,  // Unused
        ERR_CHKSUM = 0x18,   // Check sum bytes does not match with the stream

        ERR_CMD_FAIL = 0xFE, // A command was sent in error

        ERR_ASYNC = 0xff     // Shouldn't see in the PC
    };

    /// <summary>
    /// Volume unit codes as stored in the meter; unitLAST only marks the count of units and is not
    /// a real unit.
    /// </summary>
    public enum volUnit_t : int
    {
        unitLitre  = 0,
        unitGal    = 1,
        unitM3     = 2,
        unitLbs    = 3,
        unitKgs    = 4,
        unitImpGal = 5,
        unitCC     = 6,
        unitQt     = 7,
        unitFlOz   = 8,
        unitCuFt   = 9,
        unitBBL    = 10,
        unitCustom = 11,
        unitLAST   = 12
    };

    /// <summary>
    /// Time base codes for flow rates; perLAST only marks the count and is not a real time base.
    /// </summary>
    public enum timeUnit_t : int
    {
        perSec  = 0,
        perMin  = 1,
        perHr   = 2,
        perDay  = 3,
        perLAST = 4
    };

    /// <summary>
    /// Fields are read from the reply buffer in declaration order, so reordering, adding or
    /// resizing a field breaks decoding of the status reply.
    /// </summary>
    public struct statusData {  // NOTE: the order HAS to match the buffer !!!!
        public uint           errorFlags;
        public float          flowRate;
        public float          volume;
        public float          volumeNR;
        public volUnit_t      volUnits;
        public timeUnit_t     timeUnits;
        };

    /// <summary>
    /// Identity details returned by the whoAreYou command.
    /// </summary>
    public struct whoAreYouData {
        public model_t    model;
        public String     modelName;
        public byte       version;
        public String     serial;
        };
        
    /// <summary>
    /// Values returned by getDebugData for comparison against the meter.
    /// </summary>
    public struct debugData {
        public float      inputFreq;
        public float      battVoltage; // unused
        };
    
    /// <summary>
    /// Configuration parameter IDs sent as the sub-command of readConfig and writeConfig. They are
    /// also written as two-digit hex keys in the settings file, so the numbers must stay below
    /// 0x100 and must not change once files exist.
    /// </summary>
    public enum configID {
        // Device settings for fundamental operation
        cfgModel             = 0x01, // Sensor model. R/O
        cfgBLightAuto        = 0x02, // Auto Backlight on/off. 0-off 1-auto
        cfgNoInputs          = 0x03, // Number of input waves for paddlewheel. 0-2
        cfgSensorType        = 0x04, // Input sensor frequency type. 1-Pulls high 2-sine wave. Only type 1 in use.
        cfgCutOffFreq        = 0x05, // Filter for frequencies that are too low to be real. In Hz. Not needed for type 1 sensor
        cfgFreqPulses        = 0x06, // Frequency in pulses rather than period - so Hz. Arrives as period - firmware mods
        cfgFilter            = 0x07,

        // Display settings
        cfgFlowUnit          = 0x10, // Unit mode for flow rate. 0-Vol/sec 1-vol/min 2-vol/hour 3-vol/day. unused
        cfgMassUnitConv      = 0x11, // Unit mode for Mass. 0-4 sets the Volume units
        cfgTimeBase          = 0x12, // Unit mode for time base. 0-sec 1-min 2-hour 3-day
        cfgDecTotal          = 0x13, // Decimals for the total. 0-none 1-X.X etc
        cfgDecAccum          = 0x14, // Decimals for the accumulated display. 0-none 1-X.X etc
        cfgDecRate           = 0x15, // Decimals for the flow display. 0-none 1-X.X etc
        
        // Calibration Configuration
        cfgCalFreq0          = 0x30, // Frequency(Hz) for 0 point - normally a 0. Could be non zero for volume only meters
        cfgCalFreq1          = 0x31, // Frequency(Hz) for 1st cal point. Fixed at 100 but defaulted at 5000 - unused.
        cfgCalFreq2          = 0x32, // Frequency(Hz) for 2nd cal point. Fixed at 200 but defaulted at 10000 - unused.
        cfgCalFreq3          = 0x33, // Frequency(Hz) for 3rd cal point. Fixed at 300 but defaulted at 15000 - unused.
        cfgCalFreq4          = 0x34, // Frequency(Hz) for 4th cal point. Fixed at 400 but defaulted at 20000 - unused.
        
        cfgCalFlow0          = 0x40, // Flow Rate display for cfgCalFreq0 - in display units to match FlowUnit settings
        cfgCalFlow1          = 0x41, // Flow Rate display for cfgCalFreq1 - in display units to match FlowUnit settings
        cfgCalFlow2          = 0x42, // Flow Rate display for cfgCalFreq2 - in display units to match FlowUnit settings
        cfgCalFlow3          = 0x43, // Flow Rate display for cfgCalFreq3 - in display units to match FlowUnit settings
        cfgCalFlow4          = 0x44, // Flow Rate display for cfgCalFreq4 - in display units to match FlowUnit settings

        // Output(analogue and Pulse) settings
        cfgOutMode           = 0x60, // Case statement: 0-OFF 1-4-20mA 2-0-20mA 3-FREQ 4-PULSE 5-ALARM RELAY
        cfgOutScale          = 0x61, // Case statement: 0-10 1-20 2-50 3-100 4-200 5-500 6-1000 7-2000 8-5000 9-10000 10-20000 11-50000 12-100000
        cfgAlarmMode         = 0x62, // 0-disabled, 1-Flow, 2-Volume
        cfgAlarmHI           = 0x63, // Alarm high set point.
        cfgAlarmLO           = 0x64, // Alarm low set point.
        cfgAlarmHyst         = 0x65, // Alarm hysteresis.

        // Batching settings
        cfgBatchCountDir     = 0x70, // 0-upwards, 1-downwards
        cfgBatchLimit        = 0x71, // 0-Close output - disregarded if 0-down
        cfgBatchOverRun      = 0x72, // how much over the BatchLimit the meter should count
        cfgBatchInterlock    = 0x73, // Not fully implemented
        cfgBatchNoSignalDelay= 0x74, // How long the meter waits for no signal before closing the output
        cfgBatchSortTable    = 0x75, // Table 1 or Table 2 - Used for remote operation only

        // Engineering calibration points. Used to correlate input frequency to measured litres at each flow rate in table
        // Frequency is in Hz ranges 100.00-65500 (unused 0-4 above) Extra 4 points to cal at, used for interpolation.
        cfgBatchVolume1      = 0x80, // Litres measured at each frequency cfgBatchFreq of the , below
        cfgBatchVolume2      = 0x81,
        cfgBatchVolume3      = 0x82,
        cfgBatchVolume4      = 0x83,
        cfgBatchVolume5      = 0x84,
        cfgBatchVolume6      = 0x85,
        cfgBatchVolume7      = 0x86,
        cfgBatchVolume8      = 0x87,
        cfgBatchVolume9      = 0x88,
        cfgBatchVolume10     = 0x89,
        cfgBatchFreq1        = 0x90, // Input-frequency measured at each volume in the present as cfgBatchVolume, above
        cfgBatchFreq2        = 0x91,
        cfgBatchFreq3        = 0x92,
        cfgBatchFreq4        = 0x93,
        cfgBatchFreq5        = 0x94,
        cfgBatchFreq6        = 0x95,
        cfgBatchFreq7        = 0x96,
        cfgBatchFreq8        = 0x97,
        cfgBatchFreq9        = 0x98,
        cfgBatchFreq10       = 0x99,

        /// <summary>
        /// The 4-20mA setpoints and their offsets sit at the end of the range; new IDs must not
        /// reuse these values.
        /// </summary>
        cfg4mASetpoint       = 0xa0,
        cfg420uAOffset4mA    = 0xa1,
        cfg20mASetpoint      = 0xa2,
        cfg420uAOffset20mA   = 0xa3,
    };
};
