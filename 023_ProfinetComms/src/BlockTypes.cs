using System;

namespace ProfinetComms
{
    /// <summary>
    /// BlockType values of PROFINET IO; a response is its request with the top bit set.
    /// </summary>
    public enum BlockTypes : ushort
    {
        IODWriteReqHeader = 0x0008,
        IODReadReqHeader = 0x0009,
        DiagnosisData = 0x0010,
        I_M_0 = 0x0020,
        ARBlockRequest = 0x0101,
        IOCRBlockRequest = 0x0102,
        AlarmCRBlockRequest = 0x0103,
        ExpectedSubmoduleBlockReq = 0x0104,
        IODControlReq = 0x0110,
        IOXBlockReq = 0x0112,
        IODReleaseReq = 0x0114,
        PDPortDataCheck = 0x0200,
        CheckPeers = 0x020A,
        PDInterfaceMrpDataAdjust = 0x0211,
        PDInterfaceMrpDataCheck = 0x0213,
        MrpInstanceDataAdjust = 0x0231,
        IODWriteResHeader = 0x8008,
        IODReadResHeader = 0x8009,
        ARBlockResponse = 0x8101,
        IOCRBlockResponse = 0x8102,
        AlarmCRBlockResponse = 0x8103,
        ModuleDiffBlockRes = 0x8104,
        ARServerBlock = 0x8106,
        IODControlRes = 0x8110,
        IOXBlockRes = 0x8112,
        IODReleaseRes = 0x8114,
    }

    public enum ARTypes : ushort
    {
        IOCARSingle = 0x0001,
        IOSAR = 0x0006,
        IOCARSingleRTClass3 = 0x0010,
        IOCARSR = 0x0020,
    }

    [Flags]
    public enum ARPropertyFlags : uint
    {
        None = 0,
        /// <summary>State field (bits 0-2): 1 is Active.</summary>
        StateActive = 0x00000001,
        SupervisorTakeoverAllowed = 0x00000008,
        /// <summary>Set: the CM initiator is the parameter server.</summary>
        ParameterizationServerCMInitiator = 0x00000010,
        DeviceAccess = 0x00000100,
        CompanionARMask = 0x00000600,
        AcknowledgeCompanionAR = 0x00000800,
        RejectDcpSetRequests = 0x01000000,
        CombinedObjectContainer = 0x20000000,
        StartupModeAdvanced = 0x40000000,
        PullModuleAlarmAllowed = 0x80000000,
    }

    [Flags]
    public enum ControlCommandFlags : ushort
    {
        None = 0,
        PrmEnd = 0x0001,
        ApplicationReady = 0x0002,
        Release = 0x0004,
        Done = 0x0008,
        ReadyForCompanion = 0x0010,
        ReadyForRTClass3 = 0x0020,
        PrmBegin = 0x0040,
    }

    [Flags]
    public enum ControlBlockPropertyFlags : ushort
    {
        None = 0,
        ImplicitReadyForCompanion = 0x0001,
        ImplicitReadyForRTClass3 = 0x0002,
    }

    [Flags]
    public enum ChannelPropertyFlags : ushort
    {
        None = 0,
        /// <summary>Type field (bits 0-7): the channel's data width.</summary>
        TypeMask = 0x00FF,
        Accumulative = 0x0100,
        MaintenanceRequired = 0x0200,
        MaintenanceDemanded = 0x0400,
        /// <summary>Specifier field (bits 11-12).</summary>
        SpecifierAppears = 0x0800,
        SpecifierDisappears = 0x1000,
        SpecifierDisappearsOtherRemain = 0x1800,
        /// <summary>Direction field (bits 13-15).</summary>
        DirectionInput = 0x2000,
        DirectionOutput = 0x4000,
        DirectionInputOutput = 0x6000,
    }

    public enum DifferentModuleStates : ushort
    {
        NoModule = 0x0000,
        WrongModule = 0x0001,
        ProperModule = 0x0002,
        Substitute = 0x0003,
    }

    [Flags]
    public enum DifferentSubmoduleStateFlags : ushort
    {
        None = 0,
        /// <summary>AddInfo field (bits 0-2): 1 is TakeoverNotAllowed.</summary>
        AddInfoTakeoverNotAllowed = 0x0001,
        Advice = 0x0008,
        MaintenanceRequired = 0x0010,
        MaintenanceDemanded = 0x0020,
        Fault = 0x0040,
        /// <summary>ARInfo field (bits 7-10).</summary>
        ARInfoApplicationReadyPending = 0x0080,
        ARInfoSuperordinatedLocked = 0x0100,
        ARInfoLockedByIOController = 0x0180,
        ARInfoLockedByIOSupervisor = 0x0200,
        /// <summary>IdentInfo field (bits 11-14).</summary>
        IdentInfoSubstitute = 0x0800,
        IdentInfoWrong = 0x1000,
        IdentInfoNoSubmodule = 0x1800,
        FormatIndicator = 0x8000,
    }

    [Flags]
    public enum MrpCheckFlags : uint
    {
        None = 0,
        MediaRedundancyManager = 0x00000001,
        MrpDomainUUID = 0x00000002,
    }

    public enum IOCRTypes : ushort
    {
        InputCR = 0x0001,
        OutputCR = 0x0002,
        MulticastProviderCR = 0x0003,
        MulticastConsumerCR = 0x0004,
    }

    [Flags]
    public enum IOCRPropertyFlags : uint
    {
        None = 0,
        /// <summary>RTClass field (bits 0-3).</summary>
        RTClass1 = 0x00000001,
        RTClass2 = 0x00000002,
        RTClass3 = 0x00000003,
        RTClassUDP = 0x00000004,
    }

    public enum AlarmCRTypes : ushort
    {
        AlarmCR = 0x0001,
    }

    [Flags]
    public enum AlarmCRPropertyFlags : uint
    {
        None = 0,
        /// <summary>Set: only the low alarm priority is used.</summary>
        PriorityLowOnly = 0x00000001,
        /// <summary>Set: alarms travel as RTA_CLASS_UDP, else over layer 2.</summary>
        TransportUDP = 0x00000002,
    }
}
