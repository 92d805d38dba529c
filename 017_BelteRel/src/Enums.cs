namespace BelteRel
{
    // Project file versions; Utilities maps them to and from "1.0", "2.0" .. "2.4".
    public enum KSPVersion { Unsupported, V1_0, V1_1, V1_2, V1_3, V1_4, V1_5, V2_0, V2_1, V2_2, V2_3, V2_4 }

    // Knight is 0: frmDataDisplay takes a non-zero level as "not admin".
    public enum AccessLevel { Knight, Advanced, Basic }

    public enum WorkspaceNodeType { Undefined, Device, StandardPageContainer, HMIPageContainer, CustomPage, DataStructureContainer, DataStructure, QuickView, DataTrace }

    public enum DeviceConnectionState { Disconnected, Connecting, Connected, Disconnecting, Disconnected_Lost }

    public enum OpenProjectCommand { New, File, Network, Import, FromPath }

    public enum ProjectLocationType { NotSet, Local, Network }

    public enum OperationOutcome { Success, Failure, Cancel }

    public enum NetworkProfileType { Download, Upload }

    public enum NetworkResourceType { ProjectFile, Manuals, Drawings }

    public enum SoftwareVersion { V2_0_0, V2_0_1, V2_1_0, V2_1_1, V2_1_2, V2_2_0, V2_2_1, V2_3_0, V2_4_0, V2_4_1 }

    public enum ControlType { Undefined, Label, Indicator, Button, TextBox, Grid, ConnectButton, CommitButton, RevertButton, NavigationButton }

    public enum CustomPageContainerType { Standard, HMI }

    public enum DataStructureType { Array, Collection }

    public enum DataType { Double, Float, Int64, Int32, Int16, Int8, Bool }

    public enum DataAccessLevel { RW, RO }

    public enum DataInputStyle { Numeric, Toggle }

    public enum Alignment { TopLeft, TopCenter, TopRight, MiddleLeft, MiddleCenter, MiddleRight, BottomLeft, BottomCenter, BottomRight }

    // Hides System.Windows.Forms.BorderStyle inside BelteRel on purpose: custom page elements have their own styles.
    public enum BorderStyle { Default, None, Solid, Dashed, Dotted, Inset, Outset }

    public enum ShiftGroupType { Location, Size }

    public enum ShiftAxis { X, Y, W, H }

    public enum UserEnvironmentInput { KnightUserLevelActive, AdvancedUserLevelActive, BasicUserLevelActive, ButtonPressed, ManualTextboxInput, GridHitX, GridHitY, DeviceConnected, DataLinksInitialized, UncommittedDownloads, TimerCount }

    public enum OperationGroupType { Numeric, Button, TextBox, Grid }

    public enum ButtonStates { Pressed, Released }
}
