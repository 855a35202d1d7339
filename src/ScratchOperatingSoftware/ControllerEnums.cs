/*
 * Enumerations used when talking to the machine's controllers: response codes, controller
 * identifiers, limit-switch bits, safety modes and sensor channels. They hold only named integer
 * values and contain no logic.
 */
namespace ScratchOperatingSoftware
{
    public enum ControllerResponse
    {
        ACK = 0,
        NAK = 1,
        CommandComplete = 2,
        CommandInProgress = 3,
        HeadCrash = 4,
        GeneratorCrash = 5,
        LoadLimitExceeded = 6,
        ParseError = 7,
        TimeOut = 8,
        EmergencyHalt = 9,
        Data = 10,
        CommandError = 11,
        TimeOutFinally = 12,
        ShortPacket = 13,
        ApplicationExit = 14,
        EnclosureHalt = 15
    }

    public enum Controllers
    {
        /// <summary>
        /// Controller identifiers start at 16, just above the highest ControllerResponse value of
        /// 15, so the two sets of numbers do not overlap.
        /// </summary>
        HeadXMotion = 16,
        LoadGenerator = 17
    }

    /// <summary>
    /// Each value is a single bit, so switch states can be combined and tested bitwise; MachineOn
    /// and Interlock share bit 32 and cannot be told apart by value.
    /// </summary>
    public enum LimitSwitch
    {
        HeadLeft = 1,
        HeadRight = 2,
        GeneratorHigh = 4,
        GeneratorLow = 8,
        Puncture = 16,
        MachineOn = 32,
        Interlock = 32,
        DIO7 = 64,
        DIO8 = 128
    }

    public enum SafetyMode
    {
        None = 0,
        Keyboard = 1,
        Enclosure = 2
    }

    /// <summary>
    /// Members are listed out of numeric order; only the assigned values matter when a sensor is
    /// chosen by number.
    /// </summary>
    public enum Sensors
    {
        XLoad = 0,
        XPosition = 2,
        ZLoad = 1,
        ZPosition = 3,
        ZNonContact = 4,
        ZPositionIndex = 5,
        ZNCPositionIndex = 6
    }
}
